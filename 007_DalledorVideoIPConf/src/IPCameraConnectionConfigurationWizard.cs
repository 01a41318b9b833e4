using System.Collections.Generic;
using System.Windows.Forms;

namespace Dalledor.Video.IPConf
{
  /// <summary>
  /// Мастер настройки подключения к IP-камере.
  /// </summary>
  public class IPCameraConnectionConfigurationWizard
  {
    #region Properties.Public

    #region IPAddressTester {get; set;}

    /// <summary>
    /// Получает или задает интерфейс тестирования сетевого адреса.
    /// </summary>
    public IIPAddressTester IPAddressTester { get; set; }

    #endregion

    #region CaptureMethods {get;}

    /// <summary>
    /// Set once in the constructor and never null.
    /// </summary>
    private IReadOnlyList<StreamCaptureMethod> CaptureMethods { get; }

    #endregion

    #endregion

    #region ctor()

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="IPCameraConnectionConfigurationWizard"/>.
    /// </summary>
    /// <param name="captureMethods">Доступные методы захвата потоков.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="captureMethods"/> is <see langword="null"/>.</exception>
    public IPCameraConnectionConfigurationWizard(IReadOnlyList<StreamCaptureMethod> captureMethods)
    {
      Verify.Argument.IsNotNull(captureMethods, nameof(captureMethods));

      CaptureMethods = captureMethods;
    }

    #endregion

    #region ShowDialog()

    /// <summary>
    /// Отображает мастер настройки в виде диалогового окна, которое блокирует текущий поток до тех пор, пока его не закроет пользователь.
    /// </summary>
    /// <param name="owner">Любой объект, реализующий интерфейс <see cref="IWin32Window"/> и представляющий родительское окно.</param>
    /// <returns>Одно из значений <see cref="ConfigurationResult"/>, определяющее, как
    /// был закрыт диалог.</returns>
    public ConfigurationResult ShowDialog(IWin32Window owner = null)
    {
      // A new context on every call, so a cancelled run leaves nothing behind for the next one.
      // IPAddressTester is read here as it stands, null included.
      var context = new ConfigurationContext(CaptureMethods, IPAddressTester);

      DialogResult dialogResult;
      // The form is disposed when the dialog returns. Results are read afterwards from the
      // context, which outlives it.
      using (IPCameraConnectionWizard dialog = new IPCameraConnectionWizard(context))
      {
        dialog.StartPosition = owner != null
          ? FormStartPosition.CenterParent
          : FormStartPosition.CenterScreen;
        dialogResult = owner != null
          ? dialog.ShowDialog(owner)
          : dialog.ShowDialog();
      }

      // Only OK returns a configuration. Any other result, including closing from the title bar,
      // gives nulls.
      return dialogResult == DialogResult.OK
        ? new ConfigurationResult(dialogResult, context.GetConfiguration(), context.VideoSourceProvider, context.VideoSource)
        : new ConfigurationResult(dialogResult, null, null, null);
    }

    #endregion
  }
}
