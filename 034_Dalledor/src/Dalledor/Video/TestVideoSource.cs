using Dalledor.Verify;
using System.Globalization;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;

namespace Dalledor.Video;

/// <summary>
///   Источник-заглушка видеоизображения
/// </summary>
[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
public class TestVideoSource : VideoSource, IImageProviderController, IDisposable
{
    /// <summary>
    ///   Создает экземпляр класса <see cref="TestVideoSource"/>
    /// </summary>
    public TestVideoSource()
    {
        // The seed is the current tick count taken modulo int.MaxValue, so it always fits an int.
        _rnd = new(Convert.ToInt32(DateTime.Now.Ticks % int.MaxValue));
        MatrixWidth = 384;
        MatrixHeight = 288;
        IsRandom = true;
        FrameDelay = 50;
        IsRotate = true;
        // The generator ticks on FrameDelay, 50 here, which is in the generator's own interval
        // units.
        _generator.Step += GeneratorOnStep;
        _generator.Interval = FrameDelay;
    }

    /// <summary>
    ///   Освобождает неуправляемые ресурсы, занятые объектом <see cref="TestVideoSource"/>. и опционально управляемые ресурсы
    /// </summary>
    public void Dispose()
    {
        Close();
    }

    /// <summary>
    ///   Содержит значение, определяющее, будет ли <see cref="TestVideoSource"/>
    ///   при возникновении конца итератора, продолжать просматривать с начала
    /// </summary>
    public bool IsRotate { get; set; }

    /// <summary>
    ///   Содержит значение, определяющее, в каком направлении выполняется просмотр объектов
    /// </summary>
    /// <remarks>
    ///   true - итератор перемещается вперед, false - итератор перемещается назад
    /// </remarks>
    public bool ForwardDirection { get; set; }

    /// <summary>
    ///   Возвращает или устанавливаетзначение итератора
    /// </summary>
    public int Current
    {
        // This source has no index; reads always return 0 and writes are ignored.
        get => 0; set {}
    }

    /// <summary>
    ///   Возвращает или задает задержку между выборкой слещующей матрицы при воспроизведении
    /// </summary>
    public override int FrameDelay
    {
        get => _generator.Interval;
        set => _generator.Interval = value;
    }

    /// <summary>
    ///   Возвращает и определяет, генерируется ли матрица произвольным образом или выбирается по возрастанию
    /// </summary>
    public bool IsRandom { get; set; }

    /// <summary>
    ///   Содержит максимально возможную ширину растра
    /// </summary>
    public int MatrixWidth { get; set; }

    /// <summary>
    ///   Содержит максимально возможную высоту растра
    /// </summary>
    public int MatrixHeight { get; set; }

    /// <summary>
    ///   Возвращает текущей количество файлов в источнике
    /// </summary>
    /// <remarks>
    ///   Для TestVideoSource возвращает 0 т.к. установдить кол-во матриц невозможно
    /// </remarks>
    public int Count
    {
        get => 0;
    }

    /// <summary>
    ///   Зачение, определяющее, открыт ли источник
    /// </summary>
    private bool IsOpen { get; set; }

    /// <summary>
    ///   Возвращает значение, определяющее, запущен ли источник
    /// </summary>
    private bool IsStart => _generator.Running;

    /// <summary>
    ///   Возвращает состояние видеоисточника
    /// </summary>
    public override VideoSourceState State
    {
        get
        {
            return IsOpen ?
                     (IsStart ?
                        VideoSourceState.Running :
                        VideoSourceState.Opened) :
                     VideoSourceState.Closed;
        }
    }

    /// <summary>
    ///   Возвращает типы поддерживаемых матриц
    /// </summary>
    public override IEnumerable<Type> SupportedMatrixTypes
    {
        get
        {
            return new[]
                   {
                       typeof(Matrix),
                       typeof(ColorMatrix)
                   };
        }
    }

    /// <summary>
    ///   Открывает <see cref="TestVideoSource"/>
    /// </summary>
    public override void Open()
    {
        // Opening twice fails this check, and the move state is reset at the origin moving +1,+1.
        Verify.State.IsFalse(IsOpen, "TestVideoSource: источник не открыт");

        IsOpen = true;
        _x = 0;
        _y = 0;
        _shiftX = 1;
        _shiftY = 1;
#pragma warning disable CS0618 // Calling an obsolete member but deprecate warning is disabled.
        base.Open();
#pragma warning restore CS0618
    }

    /// <summary>
    ///   Закрывает <see cref="TestVideoSource"/>
    /// </summary>
    public override void Close()
    {
        if (!IsOpen)
        {
            return;
        }
        // Stop runs before IsOpen is cleared so the base Stopped event fires while the source
        // still reports open.
        Stop();
        IsOpen = false;
#pragma warning disable CS0618 // Calling an obsolete member but deprecate warning is disabled.
        base.Close();
#pragma warning restore CS0618
    }

    /// <summary>
    ///   Запускает воспроизведение
    /// </summary>
    public override void Start()
    {
        Verify.State.IsTrue(IsOpen, "TestVideoSource: источник не открыт");
        Verify.State.IsFalse(IsStart, "TestVideoSource: источник уже запущен");

        _generator.Start();
#pragma warning disable CS0618 // Calling an obsolete member but deprecate warning is disabled.
        base.Start();
#pragma warning restore CS0618
    }

    /// <summary>
    ///   Останавливает воспроизведение
    /// </summary>
    public override void Stop()
    {
        if (!IsStart)
        {
            return;
        }
        _generator.Stop();
#pragma warning disable CS0618 // Calling an obsolete member but deprecate warning is disabled.
        base.Stop();
#pragma warning restore CS0618
    }

    #region IImageProvider<IMatrix> members

    /// <summary>
    ///   Перемещает итератор к первому элементу
    /// </summary>
    public bool GoFirst()
    {
        Verify.State.IsTrue(IsOpen, "TestVideoSource: источник не открыт");

        _x = 0;
        _y = 0;
        // With IsRandom the step is 1 to 4 in the sign of the argument; without it NextStep
        // keeps it, so this gives +1.
        _shiftX = NextStep(1);
        _shiftY = NextStep(1);
        UpdateMatrix();
        return true;
    }

    /// <summary>
    ///   Перемещает итератор к предыдущему элементу
    /// </summary>
    public bool GoPrev()
    {
        Verify.State.IsTrue(IsOpen, "TestVideoSource: источник не открыт");

        // A step that would leave the raster is reversed, with a new size when IsRandom, before
        // moving, so the dot bounces off the edge.
        if (_x - _shiftX < 0 || _x - _shiftX >= MatrixWidth)
        {
            _shiftX = -NextStep(_shiftX);
        }
        if (_y - _shiftY < 0 || _y - _shiftY >= MatrixHeight)
        {
            _shiftY = -NextStep(_shiftY);
        }
        _x -= _shiftX;
        _y -= _shiftY;
        UpdateMatrix();
        return true;
    }

    /// <summary>
    ///   Перемещает итератор к следующему элементу
    /// </summary>
    public bool GoNext()
    {
        Verify.State.IsTrue(IsOpen, "TestVideoSource: источник не открыт");

        if (_x + _shiftX < 0 || _x + _shiftX >= MatrixWidth)
        {
            _shiftX = -NextStep(_shiftX);
        }
        if (_y + _shiftY < 0 || _y + _shiftY >= MatrixHeight)
        {
            _shiftY = -NextStep(_shiftY);
        }
        _x += _shiftX;
        _y += _shiftY;
        UpdateMatrix();
        return true;
    }

    /// <summary>
    ///   Перемещает итератор к последнему элементу
    /// </summary>
    public bool GoLast()
    {
        Verify.State.IsTrue(IsOpen, "TestVideoSource: источник не открыт");

        // The position starts at the far corner, and NextStep(-1) gives a move toward the origin.
        _x = MatrixWidth - 1;
        _y = MatrixHeight - 1;
        _shiftX = NextStep(-1);
        _shiftY = NextStep(-1);
        UpdateMatrix();
        return true;
    }

    /// <summary>
    ///   Возникает перед изменением текущего элемента
    /// </summary>
    public event EventHandler<CurrentChangingEventArgs>? CurrentChanging;

    /// <summary>
    ///   Возникает после изменения текущего элемента
    /// </summary>
    public event EventHandler<CurrentChangedEventArgs>? CurrentChanged;

    /// <summary>
    ///   Происходит, когда <see cref="TestVideoSource"/> достигает конца итератора и при этом <see cref="IsRotate"/> равен false
    /// </summary>
    public event EventHandler? Completed;

    /// <summary>
    ///   Вызывает событие <see cref="CurrentChanging"/>
    /// </summary>
    protected virtual void OnCurrentChanging(int oldValue, int newValue)
    {
        CurrentChanging?.Invoke(this,
                     new CurrentChangingEventArgs(oldValue, newValue));
    }

    /// <summary>
    ///   Вызывает событие <see cref="CurrentChanged"/>
    /// </summary>
    protected virtual void OnCurrentChanged(int newValue)
    {
        CurrentChanged?.Invoke(this, new CurrentChangedEventArgs(newValue));
    }

    /// <summary>
    ///   Вызывает событие <see cref="Completed"/>
    /// </summary>
    protected virtual void OnCompleted()
    {
        Completed?.Invoke(this, EventArgs.Empty);
    }

    #endregion // IImageProvider<IMatrix> members

    /// <summary>
    ///   Обновляет текущий растр тестовыми данными
    /// </summary>
    private void UpdateMatrix()
    {
        if (!this.IsOpen)
        {
            return;
        }

        // The matrix is filled, handed on and reported under SyncMatrices so consumers never see
        // it half-written.
        lock (this.SyncMatrices)
        {
            this.RasterizeMatrix(this._matrix);
            this.DistributeMatrix(this._matrix);
            this.RaiseMatrixUpdated(new MatrixUpdatedEventArgs(DateTime.Now));
        }
    }

    /// <summary>
    ///   Производит обработку события истечения <see cref="_generator"/> интервала.
    /// </summary>
    /// <param name="sender">Объект, породивший событие.</param>
    /// <param name="args">Параметры события.</param>
    private void GeneratorOnStep(object? sender, EventArgs args)
    {
        // _isBusy drops ticks that come in while a step is still running instead of queuing them.
        if (!this.IsOpen || !this.IsStart || this._isBusy)
        {
            return;
        }

        this._isBusy = true;
        try
        {
            // GoNext and GoPrev always return true here, so this branch never runs.
            if (this.ForwardDirection ? !this.GoNext() : !this.GoPrev())
            {
                if (!this.IsRotate)
                {
                    this.Stop();
                }

                this.Completed?.Invoke(this, EventArgs.Empty);
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed so one failed step does not stop the clock.
            Log.Warn($"{nameof(TestVideoSource)}.Step() fail", ex);
        }
        finally
        {
            this._isBusy = false;
        }
    }

    /// <summary>
    ///   Возвращет шаг сдвига значения x, y
    /// </summary>
    private int NextStep(int val)
    {
        // Random mode gives 1 to 4 with the sign of val, e.g. val -2 gives one of -1..-4;
        // otherwise val itself. The callers negate the result to reverse at an edge.
        return this.IsRandom ? this._rnd.Next(1, 5) * (val < 0 ? -1 : 1) : val;
    }

    /// <summary>
    ///   Заполняет матрицу <see cref="_matrix"/> данными.
    /// </summary>
    /// <param name="matrix">Указывает заполняемую матрицу.</param>
    private void RasterizeMatrix(IMatrix matrix)
    {
        Argument.IsNotNull(matrix, "matrix");

        // The matrix is resized to the current MatrixWidth and MatrixHeight before drawing, so the
        // position must lie inside them.
        matrix.Resize(this.MatrixWidth, this.MatrixHeight);

        if (matrix is Matrix grayMatrix)
        {
            // The pixel is inverted rather than set, so the dot leaves a trail that a second pass
            // over the same spot clears.
            grayMatrix.SetPixel(this._x, this._y, (byte)(255 - grayMatrix.GetPixel(this._x, this._y)));
        }
        else if (matrix is ColorMatrix colorMatrix)
        {
            Color24 color = colorMatrix.GetPixel(this._x, this._y);
            // Each channel is inverted as 255 minus its value, so black becomes white.
            Color24 colorInversed = new((byte)(255 - color.R), (byte)(255 - color.G), (byte)(255 - color.B));
            colorMatrix.SetPixel(this._x, this._y, colorInversed);
        }
    }

    /// <summary>
    ///   Преобразовывает объект <see cref="TestVideoSource"/> в эквивалентную строку
    /// </summary>
    public override string? ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "X={0}, Y={1}", this._x, this._y);
    }

    /// <summary>
    ///   Возвращает значение итератора.
    /// </summary>
    private int _x;

    /// <summary>
    ///   Возвращает значение итератора.
    /// </summary>
    private int _y;

    /// <summary>
    ///   Хранит сдвиг по оси OX
    /// </summary>
    private int _shiftX;

    /// <summary>
    ///   Хранит сдвиг по оси OY
    /// </summary>
    private int _shiftY;

    /// <summary>
    ///   Возвращает генератор случайных чисел
    /// </summary>
    private readonly Random _rnd;

    /// <summary>
    ///   Возвращает матрицу данных для источника
    /// </summary>
    private readonly IImageMatrix _matrix = new Matrix(384, 288);

    /// <summary>
    ///   Объект, предоставляющий сигнал, генерируемый с определенным интервалом.
    /// </summary>
    private readonly IFrameClockGenerator _generator = new IntervalFrameClockGenerator();

    /// <summary>
    ///   Указывает, выполняется ли обработка очередного шага
    /// </summary>
    private bool _isBusy;

    /// <summary>
    ///   Журнал
    /// </summary>
    private static readonly ILog Log = LogManager.GetLog<TestVideoSource>();
}
