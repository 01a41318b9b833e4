/*
 * Pairs math models with one symbol per output and groups them by Id. MathModelsCollection puts a
 * required generic model and every non-null specialized model into one dictionary. Count and
 * enumeration therefore include the generic model, while Specialized keeps only the others, in
 * input order. MathModelWithMapping requires a mapping whose length equals the model's output
 * count, and converts implicitly to the plain model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Modeling;

namespace Recar2.Models
{
	public sealed class MathModelsCollection : IReadOnlyCollection<MathModelWithMapping>
	{
		private readonly Dictionary<String, MathModelWithMapping> _models;

		public MathModelsCollection(MathModelWithMapping generic, IEnumerable<MathModelWithMapping> specialized)
		{
			Verify.Argument.IsNotNull(generic, nameof(generic));

			this.Generic = generic;

			// The generic model is added first, so a specialized model with the same Id, or two
			// specialized models sharing an Id, make Dictionary.Add throw ArgumentException. A
			// null Id throws ArgumentNullException.
			this._models = new Dictionary<String, MathModelWithMapping>()
			{
				{ generic.Id, generic }
			};

			if (specialized != null)
			{
				List<MathModelWithMapping> specializedList = new List<MathModelWithMapping>();
				foreach (MathModelWithMapping specializedModel in specialized)
				{
					if (specializedModel != null)
					{
						specializedList.Add(specializedModel);
						this._models.Add(specializedModel.Id, specializedModel);
					}
				}

				this.Specialized = specializedList.ToArray();
			}
			else
				this.Specialized = Preallocated<MathModelWithMapping>.EmptyArray;
		}

		public MathModelWithMapping Generic { get; }
		public IReadOnlyList<MathModelWithMapping> Specialized { get; }

		/// <summary>
		/// Throws KeyNotFoundException for an unknown id, whereas TryGetMathModel returns null or
		/// false.
		/// </summary>
		public MathModelWithMapping this[String id] => this._models[id];

		public Int32 Count => this._models.Count;

		public MathModelWithMapping TryGetMathModel(String id)
		{
			this._models.TryGetValue(id, out MathModelWithMapping mathModel);
			return mathModel;
		}

		public Boolean TryGetMathModel(String id, out MathModelWithMapping mathModel)
		{
			return this._models.TryGetValue(id, out mathModel);
		}

		public IEnumerator<MathModelWithMapping> GetEnumerator()
		{
			// Yields models in dictionary order, which need not match the order in Specialized.
			return this._models.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}


	public class MathModelWithMapping
	{
		public MathModelWithMapping(String id, Dalledor.Modeling.Model mathModel, String[] mapping)
		{
			Verify.Argument.IsNotNull(mathModel, nameof(mathModel));
			Verify.Argument.IsNotNull(mapping, nameof(mapping));
			// Example: a model with 3 outputs needs a mapping such as {"A","B","C"}. Output i then
			// maps to Mapping[i].
			Verify.Argument.IsTrue(mapping.Length == mathModel.OutputsCount, nameof(mapping), "Mapping length must be equal to model outputs count.");

			Id = id;
			MathModel = mathModel;
			Mapping = mapping;
		}

		public String Id { get; }
		public Dalledor.Modeling.Model MathModel { get; }
		public IReadOnlyList<String> Mapping { get; }

		public String GetMappedSymbol(Int32 index)
		{
			return this.Mapping[index];
		}

		/// <summary>
		/// A null wrapper converts to a null model.
		/// </summary>
		public static implicit operator Dalledor.Modeling.Model(MathModelWithMapping mathModelWithMapping)
		{
			return mathModelWithMapping?.MathModel;
		}
	}

}
