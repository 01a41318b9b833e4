namespace Dalledor.IPL;

using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;

public static class Binary
{
    #region Methods

    /// <summary>
    /// Представляет тип используемой связанности пикселей.
    /// </summary>
    public enum Connectivity
    {
        /// <summary>
        /// Указывает, что пиксель на растровом изображении имеет четыре соседних пикселя: один над пикселем, один под и по одному с каждой стороны.
        /// </summary>
        X4 = 0,

        /// <summary>
        /// Указывает, что пиксель на растровом изображении имеет восемь соседних пикселей, включая соседей по диагонали.
        /// </summary>
        X8 = -1
    }

    /// <summary>
    /// Выделяет связные непрерывные компоненты на бинаризованном изображении.
    /// </summary>
    /// <param name="binaryMatrix">Бинарная матрица-изображение.</param>
    /// <param name="connectivity">Тип связанности пикселей. Все пиксели с координатой Y меньше чем на единицу по сравнению с текущей проверяемой во время прохода начиная сверху вниз слева направо будут добавлены в одну группу, что позволяется устранить потенциальные проблемы при разрывах строк.</param>
    /// <returns>Возвращает матрицу-изображение со связанными компонентами.</returns>
    public static LabelMatrix LMLabel(BinaryMatrix binaryMatrix, Connectivity connectivity)
    {
        Series series = Label(binaryMatrix, connectivity);

        LabelMatrix matrix = new LabelMatrix(binaryMatrix.Width, binaryMatrix.Height);

        for (int i = 0; i < series.Col.Count; i++)
        {
            for (int y = series.Begins[i]; y <= series.Ends[i]; y++)
            {
                matrix.Data[y * matrix.Width + series.Col[i]] = series.CompNumber[i] + 1;
            }
        }

        return matrix;
    }

    /// <summary>
    /// Выделяет связные непрерывные компоненты на бинаризованном изображении.
    /// </summary>
    /// <param name="binaryMatrix">Бинарная матрица-изображение.</param>
    /// <param name="connectivity">Тип связанности пикселей. Все пиксели с координатой Y меньше чем на единицу по сравнению с текущей проверяемой во время прохода начиная сверху вниз слева направо будут добавлены в одну группу, что позволяется устранить потенциальные проблемы при разрывах строк.</param>
    /// <returns>Возвращает перечисление ссылочных типов LabelObject.</returns>
    public static LabelObjects LOLabel(BinaryMatrix binaryMatrix, Connectivity connectivity)
    {
        Series series = Label(binaryMatrix, connectivity);

        LabelObjects labelObjects = new();

        for (int i = 0; i < series.Col.Count; i++)
        {
            for (int y = series.Begins[i]; y <= series.Ends[i]; y++)
            {
                if (series.CompNumber[i] + 1 <= labelObjects.CountObjects)
                {
                    labelObjects.Objects[series.CompNumber[i]]
                        .AddPoint(new Point(series.Col[i], y));
                }

                if (series.CompNumber[i] + 1 > labelObjects.CountObjects)
                {
                    var labelObject = new LabelObject();
                    labelObject.AddPoint(new Point(series.Col[i], y));
                    labelObjects.AddObject(labelObject);
                }
            }
        }

        return labelObjects;
    }


    /// <summary>
    /// Фильтрует список меток на растровом изображении
    /// </summary>
    /// <param name="labelObjects">Список объектов <see cref="LabelObjects"/> созданный с помощью метода LOLabel</param>
    /// <param name="minArea">Минимально возможная площадь объекта</param>
    /// <param name="maxArea">Максимально возможная площадь объекта</param>
    public static void FilterObjectsByArea(LabelObjects labelObjects, int minArea, int maxArea)
    {
        if (labelObjects is null)
        {
            throw new ArgumentNullException(nameof(labelObjects));
        }

        if (minArea < 0 || maxArea < 0)
        {
            throw new ArgumentOutOfRangeException($"{nameof(minArea)}, {nameof(maxArea)}");
        }

        var number = labelObjects.CountObjects;

        for (int i = 0; i < number; i++)
        {
            if (labelObjects.Objects[i].CountPixels < minArea ||
                labelObjects.Objects[i].CountPixels > maxArea)
            {
                // After RemoveAt, the next object moves to index i. Decrementing i and number
                // re-checks that slot and keeps the loop within the shortened list.
                labelObjects.Objects.RemoveAt(i);
                number--;
                i--;
            }
        }
    }

    /// <summary>
    /// Площадь объекта
    /// </summary>
    /// <param name="labelObject">Объект <seealso cref="LabelObject"/></param>
    /// <returns>Площадь объекта</returns>
    public static int AreaObject(LabelObject labelObject)
    {
        if (labelObject is null)
        {
            throw new ArgumentNullException(nameof(labelObject));
        }

        return labelObject.CountPixels;
    }

    /// <summary>
    /// Минимальный прямоугольник описывающий объект
    /// </summary>
    /// <param name="labelObject">Объект <seealso cref="LabelObject"/></param>
    /// <returns>Минимальный прямоугольник описывающий объект</returns>
    public static Rectangle BoundingBox(LabelObject labelObject)
    {
        if (labelObject is null)
        {
            throw new ArgumentNullException(nameof(labelObject));
        }

        if (labelObject.PixelList.Count == 0)
        {
            return Rectangle.Empty;
        }

        int minX = labelObject.PixelList[0].X;
        int maxX = labelObject.PixelList[0].X;
        int minY = labelObject.PixelList[0].Y;
        int maxY = labelObject.PixelList[0].Y;

        foreach (Point point in labelObject.PixelList)
        {
            minX = Math.Min(minX, point.X);
            maxX = Math.Max(maxX, point.X);
            minY = Math.Min(minY, point.Y);
            maxY = Math.Max(maxY, point.Y);
        }

        // Width and height include both edge pixels. For example, X from 3 to 5 gives a width of
        // 3.
        return new Rectangle(minX, minY, maxX - minX + 1, maxY - minY + 1);
    }

    /// <summary>
    /// Обход графа в глубину, разбивающий все вершины на компоненты связности.
    /// </summary>
    private static void DFS(List<List<int>> connected, IList<List<int>> kss, IList<bool> included, IList<int> compNumber)
    {
        for (int i = 0; i < connected.Count; i++)
        {
            if (!included[i])
            {
                included[i] = true;
                kss.Add(new List<int>());
                kss.Last().Add(i);
                compNumber[i] = kss.Count - 1;
                DFSVisit(connected, kss.Last(), included, i, compNumber);
            }
        }
    }

    /// <summary>
    /// Глубинный алгоритм поска, задачей которого является определить перечислить все достижимые вершины из начальной вершины peak.
    /// </summary>
    private static void DFSVisit(List<List<int>> connected, ICollection<int> kssSingle, IList<bool> included, int peak, IList<int> compNumber)
    {
        foreach (int adj in connected[peak])
        {
            if (!included[adj])
            {
                kssSingle.Add(adj);
                included[adj] = true;
                compNumber[adj] = compNumber[peak];
                DFSVisit(connected, kssSingle, included, adj, compNumber);
            }
        }
    }

    private static Series Label(BinaryMatrix binaryMatrix, Connectivity connectivity)
    {
        if (binaryMatrix is null)
        {
            throw new ArgumentNullException(nameof(binaryMatrix));
        }

        var ndiv = (int)connectivity;
        var series = new Series();
        series.Initialize();

        bool[] binData = binaryMatrix.Data;

        int width = binaryMatrix.Width;
        int height = binaryMatrix.Height;
        int hOff = 0;
        // hwLen is the offset of the last row. It is used to close a run that is still open at the
        // bottom edge.
        int hwLen = (height - 1) * width;
        for (var x = 0; x < width; x++)
        {
            if (binData[hOff + x])
            {
                series.AddNew(0, x);
            }

            int xoff1 = x;
            int xoff2 = width + x;
            for (var y = 1; y < height; y++)
            {
                bool v1 = binData[xoff2];
                bool i1 = binData[xoff1];

                if (v1 && !i1)
                {
                    series.AddNew(y, x);
                }

                // A run ends on the row before a true-to-false step. Its end is appended in the
                // same order as its begin, so Ends[i] pairs with Begins[i].
                if (!v1 && i1)
                {
                    series.Ends.Add(y - 1);
                }

                xoff1 = xoff2;
                xoff2 += width;
            }

            if (binData[hwLen + x])
            {
                series.Ends.Add(height - 1);
            }
        }

        for (var ib = 0; ib < series.Begins.Count - 1; ib++)
        {
            for (var jb = ib + 1; jb < series.Col.Count; jb++)
            {
                // Only runs in the same or the next column can touch. Because Col is sorted, the
                // inner loop can stop at the first run two or more columns further on.
                if (series.Col[jb] > series.Col[ib] + 1)
                {
                    break;
                }

                // This is the number of shared rows of the two runs. Adjacent runs that meet only
                // at a corner give 0, and runs with a gap of one row give -1.
                int ol = Math.Min(series.Ends[jb], series.Ends[ib]) - Math.Max(series.Begins[jb], series.Begins[ib]) + 1;

                if (ol > ndiv)
                {
                    series.Connected[ib].Add(jb);
                    series.Connected[jb].Add(ib);
                }
            }
        }

        DFS(series.Connected, series.Kss, series.Included, series.CompNumber);
        return series;
    }

    private sealed class Series
    {
        public readonly List<int> Begins = new();
        public readonly List<int> Ends = new();
        public readonly List<int> Col = new();
        public readonly List<List<int>> Connected = new();
        public readonly List<int> CompNumber = new();

        /// <summary>
        /// Список состояний вершин(обследована, не обследована).
        /// </summary>
        public readonly List<bool> Included = new();

        /// <summary>
        /// Список компонент связности.
        /// </summary>
        public readonly List<List<int>> Kss = new();
        /// <summary>
        /// Initialize clears KssSquare, but Label never writes to it.
        /// </summary>
        public readonly List<int> KssSquare = new();

        public void Initialize()
        {
            Begins.Clear();
            Ends.Clear();
            Col.Clear();
            Connected.Clear();
            CompNumber.Clear();

            // Only existing flags are reset, and the list is not cleared. AddNew keeps appending,
            // so on reuse the indexes would no longer match the other lists.
            for (var i = 0; i < Included.Count; i++)
            {
                Included[i] = false;
            }

            Kss.Clear();
            KssSquare.Clear();
        }

        public void AddNew(int begin, int column)
        {
            Begins.Add(begin);
            Col.Add(column);
            Connected.Add(new());
            Included.Add(false);
            // Each run starts as its own component. DFS then overwrites this number with the
            // component index.
            CompNumber.Add(Begins.Count - 1);
        }
    }

    #endregion Methods
}
