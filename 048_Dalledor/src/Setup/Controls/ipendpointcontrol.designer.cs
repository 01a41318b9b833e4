namespace Dalledor.Setup.Controls;

using Dalledor.Controls;
using System;
using System.Net;
using System.Runtime.Versioning;
using System.Windows.Forms;

/// <summary>
/// Представляет элемент управления, предоставляющий возможность редактирования IP адреса сетевой точки.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class IPEndPointControl : UserControl {
    private readonly IPAddressControl _ip;
    private readonly NumericUpDown _port;


    /// <summary>
    /// Создает новый экземпляр класса <see cref="IPEndPointControl"/> без указания ресурса строк.
    /// </summary>
    public IPEndPointControl() {
        BackColor = System.Drawing.Color.Transparent;

        _ip = new IPAddressControl {
            Bounds = new System.Drawing.Rectangle(0, 0, 125, Height),
            Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom,
            Parent = this,
        };
        _ip.FieldChangedEvent += OnChanged;

        _port = new NumericUpDown {
            Bounds = new System.Drawing.Rectangle(130, 0, 50, Height),
            Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom,
            Minimum = 0,
            Maximum = 0xFFFF,
            Parent = this,
        };
        _port.ValueChanged += OnChanged;
    }

    /// <summary>
    /// Уведомляет об изменении данных.
    /// </summary>
    private void OnChanged(int field, string text) {
        ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Уведомляет об изменении данных.
    /// </summary>
    private void OnChanged(object sender, EventArgs e) {
        ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Возвращает или задает порт сетевой точки.
    /// </summary>
    public int Port {
        get => (int)_port.Value;
        set => _port.Value = value;
    }

    /// <summary>
    /// Возвращает или задает IP-адрес сетевой точки.
    /// </summary>
    public IPAddress IPAddress {
        get => _ip.Value;
        set => _ip.Value = value;
    }

    /// <summary>
    /// Возвращает или задает значение в элементе управления.
    /// </summary>
    public IPEndPoint Value {
        get => new IPEndPoint(IPAddress, Port);
        set {
            Verify.Argument.IsNotNull(value, nameof(value));
            IPAddress = value.Address;
            Port = value.Port;
        }
    }

    /// <summary>
    /// Возникает при изменении значения в элементе управления.
    /// </summary>
    public event EventHandler ValueChanged;
}
