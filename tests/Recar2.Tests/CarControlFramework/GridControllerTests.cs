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

        // Sends each callback to another thread and waits for it, as a UI thread's context does.
        private sealed class OtherThreadContext : SynchronizationContext
        {
            public override void Send(SendOrPostCallback d, object state) => Task.Run(() => d(state)).Wait();
        }

        // With waiting events, an Added handler that reads the rows under SyncRoot on the UI
        // thread gets them, and the worker's Add returns.
        [Fact]
        public void WaitingAddedHandlerCanReadTheRowsUnderSyncRoot()
        {
            var collection = new BaseRowSafeCollection<Row>(new OtherThreadContext()) { IsSynchronizationPost = false };
            int seen = 0;
            collection.Added += (s, row) => { lock (collection.SyncRoot) seen = collection.Count; };

            var add = Task.Run(() => collection.Add(new Row { Text = "A123BC" }));

            Assert.True(add.Wait(5000));
            Assert.Equal(1, seen);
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
