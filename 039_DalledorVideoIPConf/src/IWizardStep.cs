using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.Localization;
namespace Dalledor.Video.IPConf;
/// <summary>Этап мастера</summary>
internal interface IWizardStep {
	/// <summary>Наименование этапа</summary>
	IStringSource Title { get; }
	/// <summary>Контрол этапа</summary>
	Control View { get; }
	/// <summary>Возможно перейти</summary>
	/// <param name="navigation">Вариант перехода</param>
	/// <remarks>Если нет надобности в ассинхронности, можно сделать "Task.FromResult(true)"</remarks>
	Task < bool > CanNavigate(WizardStepNavigation navigation);
	/// <summary>Переход на другой этап</summary>
	/// <param name="navigation">Вариант перехода</param>
	void OnNavigation(WizardStepNavigation navigation);
}
/// <summary>Способ перехода мастера</summary>
internal enum WizardStepNavigation {
	/// <summary>Вход</summary>
	Enter,
	/// <summary>Выход</summary>
	Leave,
	/// <summary>Завершение</summary>
	Finish
}
