/*
 * Exposes a wizard's steps as an indexed, read-only list.
 */
using System.Collections.Generic;
namespace Dalledor.Video.IPConf;
internal interface IWizard {
	IReadOnlyList < IWizardStep > Steps { get; }
}
