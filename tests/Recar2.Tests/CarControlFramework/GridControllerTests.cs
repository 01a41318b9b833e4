using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CarControl.Controls;
using Xunit;

namespace Recar2.Tests.CarControlFramework
{
    public class GridControllerTests
    {
        private sealed class Row : IRowController { public string Text; public RowStatus RowStatus => default; }

        private sealed class Controller : BaseReadOnlyGridController<Row>
        {
            public override void Reload() { }
            public override Task ReloadAsync(CancellationToken cancellationToken) => Task.CompletedTask;
            protected override void BuildColumns() => Grid.Columns.Add("Text", "Text");
            protected override void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e) => e.Value = Collection[e.RowIndex].Text;
        }

        // The user picks a row, then the program picks another: each change is told once, with
        // the row it chose, and the grid follows the program's choice.
        [Fact]
        public void SelectionFromTheGridAndFromCodeIsToldOnceAndKept()
        {
            var controller = new Controller();
            var rows = new[] { new Row { Text = "A123BC" }, new Row { Text = "B456CD" }, new Row { Text = "C789DE" } };
            foreach (var row in rows)
                controller.Collection.Add(row);

            using (var form = new Form())
            {
                var grid = new DataGridView { VirtualMode = true, AllowUserToAddRows = false, MultiSelect = false };
                form.Controls.Add(grid);
                controller.AttachGrid(grid);
                form.Show();
                controller.Update();
                Application.DoEvents();
                var told = new List<string>();
                controller.SelectedControllerChanged += (s, e) => told.Add(controller.SelectedController?.Text);

                grid.CurrentCell = grid[0, 1];
                controller.SelectedController = rows[2];
                Application.DoEvents();

                Assert.Equal(new[] { "B456CD", "C789DE" }, told);
                Assert.Same(rows[2], controller.SelectedController);
                Assert.Equal(2, grid.CurrentCell.RowIndex);
            }
        }
    }
}
