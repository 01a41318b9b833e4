/*
 * Decides whether a model may be used by asking an IProtectionService to verify signatures of type
 * "Model". A plain model description is checked by its own Id. OpenVINO descriptions are checked
 * by kind: a special transport classifier depends on a single service flag, and an LPR model is
 * allowed when any key mapped to it in a fixed table passes verification. Every other OpenVINO
 * model is allowed without a check.
 */
using System.Linq;
using Recar2.Models;
using Recar2.Protection;

namespace Recar2.Core {
	internal sealed class ProtectionServiceModelPrincipal : IModelPrincipal
	{
		private readonly IProtectionService _protectionService;
		/// <summary>
		/// Every signature this class builds uses this type; only the name part varies.
		/// </summary>
		private const string SignatureType = "Model";

		/// <summary>
		/// Maps a signature key to an LPR model Id. A key may appear for several models and a model
		/// for several keys: "by" unlocks both "LPR_CIS" and "LPR_CIS_2L", and "LPR_CIS" is
		/// reachable through 13 keys.
		/// </summary>
		private readonly IReadOnlyList<KeyValuePair<string, string>> _matchingLprModels =
			new List<KeyValuePair<string, string>>
			{
				//LPR_RU
				new KeyValuePair<string, string>("ru", "LPR_RU"),
				//LPR_RU_2L
				new KeyValuePair<string, string>("ru", "LPR_RU_2L"),
				//LPR_KZ
				new KeyValuePair<string, string>("kz", "LPR_KZ"),
				//LPR_MAROCCO
				new KeyValuePair<string, string>("mar", "LPR_MAROCCO"),
				//LPR_HONKONG
				new KeyValuePair<string, string>("hk", "LPR_HONKONG"),
				//LPR_TH
				new KeyValuePair<string, string>("th", "LPR_TH"),
				//LPR_CN
				new KeyValuePair<string, string>("cn", "LPR_CN"),
				//LPR_CIS
				new KeyValuePair<string, string>("abh", "LPR_CIS"),
				new KeyValuePair<string, string>("az", "LPR_CIS"),
				new KeyValuePair<string, string>("am", "LPR_CIS"),
				new KeyValuePair<string, string>("by", "LPR_CIS"),
				new KeyValuePair<string, string>("dnr", "LPR_CIS"),
				new KeyValuePair<string, string>("kg", "LPR_CIS"),
				new KeyValuePair<string, string>("md", "LPR_CIS"),
				new KeyValuePair<string, string>("tj", "LPR_CIS"),
				new KeyValuePair<string, string>("uz", "LPR_CIS"),
				new KeyValuePair<string, string>("ua", "LPR_CIS"),
				new KeyValuePair<string, string>("ge", "LPR_CIS"),
				new KeyValuePair<string, string>("tm", "LPR_CIS"),
				new KeyValuePair<string, string>("os", "LPR_CIS"),
				//LPR_CIS_2L
				new KeyValuePair<string, string>("abh", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("az", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("am", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("by", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("dnr", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("kg", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("md", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("tj", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("uz", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("ua", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("ge", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("tm", "LPR_CIS_2L"),
				new KeyValuePair<string, string>("os", "LPR_CIS_2L"),
				//LPR_EU
				new KeyValuePair<string, string>("be", "LPR_EU"),
				new KeyValuePair<string, string>("bg", "LPR_EU"),
				new KeyValuePair<string, string>("ch", "LPR_EU"),
				new KeyValuePair<string, string>("cz", "LPR_EU"),
				new KeyValuePair<string, string>("de", "LPR_EU"),
				new KeyValuePair<string, string>("es", "LPR_EU"),
				new KeyValuePair<string, string>("est", "LPR_EU"),
				new KeyValuePair<string, string>("fi", "LPR_EU"),
				new KeyValuePair<string, string>("fr", "LPR_EU"),
				new KeyValuePair<string, string>("gb", "LPR_EU"),
				new KeyValuePair<string, string>("gr", "LPR_EU"),
				new KeyValuePair<string, string>("hu", "LPR_EU"),
				new KeyValuePair<string, string>("ie", "LPR_EU"),
				new KeyValuePair<string, string>("isr", "LPR_EU"),
				new KeyValuePair<string, string>("ita", "LPR_EU"),
				new KeyValuePair<string, string>("lt", "LPR_EU"),
				new KeyValuePair<string, string>("lu", "LPR_EU"),
				new KeyValuePair<string, string>("lv", "LPR_EU"),
				new KeyValuePair<string, string>("me", "LPR_EU"),
				new KeyValuePair<string, string>("nl", "LPR_EU"),
				new KeyValuePair<string, string>("pl", "LPR_EU"),
				new KeyValuePair<string, string>("pt", "LPR_EU"),
				new KeyValuePair<string, string>("rks", "LPR_EU"),
				new KeyValuePair<string, string>("ro", "LPR_EU"),
				new KeyValuePair<string, string>("se", "LPR_EU"),
				new KeyValuePair<string, string>("tr", "LPR_EU"),
			};

		/// <summary>
		/// Возвращает новый экземпляр класса <see cref="ProtectionServiceModelPrincipal"/>.
		/// </summary>
		/// <param name="protectionService">Интерфейс сервиса защиты.</param>
		public ProtectionServiceModelPrincipal(IProtectionService protectionService) {
			Verify.Argument.IsNotNull(protectionService, "protectionService");

			_protectionService = protectionService;
		}

		/// <summary>
		/// Проверяет, может ли текущий принципал работать с указанным стандартным шаблоном.
		/// </summary>
		/// <param name="modelDescription">Описание модели.</param>
		public bool HasPermissionFor(ModelDescription modelDescription) {
			Verify.Argument.IsNotNull(modelDescription, nameof(modelDescription));

			// The model's own Id is the signature name here, unlike the LPR branch below, which
			// signs the table keys instead.
			var signature = new Signature(SignatureType, modelDescription.Id);
			// Any result other than Allow counts as denied.
			return _protectionService.VerifySignature(signature) == SignaturePermission.Allow;
		}

		/// <summary>
		/// Проверяет, может ли текущий принципал работать с указанным стандартным шаблоном.
		/// </summary>
		/// <param name="modelDescription">Описание модели.</param>
		public bool HasPermissionFor(OpenVinoModelDescription modelDescription) {
			Verify.Argument.IsNotNull(modelDescription, nameof(modelDescription));

			// Cases are tested in order using substring matching, so an Id containing both
			// "SpecialTransportClassifier" and "LPR" takes the first branch.
			switch (modelDescription.Id) {
				case var id when id.Contains("SpecialTransportClassifier"):
					return _protectionService.IsSpecialTransportAvailable;
				case var id when id.Contains("LPR"): {
					// The table is filtered by exact, case-sensitive equality on the whole Id, not
					// by substring. For example, "LPR_CIS" yields the 13 keys from "abh" to "os",
					// which are verified one by one until the first Allow.
					foreach (var pair in _matchingLprModels.Where(x => x.Value == modelDescription.Id)) {
						var signature = new Signature(SignatureType, pair.Key);

						if (_protectionService.VerifySignature(signature) == SignaturePermission.Allow) {
							return true;
						}
					}

					// Reached when no key verified, or when the Id contains "LPR" but has no table
					// row; for "LPR_XX" the loop is empty and the result is false.
					return false;
				}
			}

			// Ids that match neither case are allowed without consulting the protection service.
			return true;
		}
	}
}
