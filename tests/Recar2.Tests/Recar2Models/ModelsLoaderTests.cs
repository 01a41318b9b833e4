using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dalledor.Imaging;
using Recar2.Models;
using Xunit;
using MathModel = Dalledor.Modeling.Model;

namespace Recar2.Tests.Recar2Models
{
	using Recar2.Algorithms; // inside the namespace: the stencil types the loader builds, not the older ones in Recar2

	public class ModelsLoaderTests
	{
		private const string Root = "Recar2.Models.Noenc.countries.XX";

		// Resources by name, joined with dots, as a models assembly names them; model roots are
		// the names ending in ".model.xml".
		private sealed class Container : IModelResourcesContainer
		{
			public readonly Dictionary<string, byte[]> Resources = new Dictionary<string, byte[]>();

			public IEnumerable<string> EnumerateModelRoots() =>
				Resources.Keys.Where(k => k.EndsWith(".model.xml")).Select(k => k.Substring(0, k.Length - ".model.xml".Length));

			public string CombineUri(params string[] parts) => string.Join(".", parts);

			public Stream Open(string resourceUri, bool isRequired = true)
			{
				if (Resources.TryGetValue(resourceUri, out var data))
					return new MemoryStream(data, false);
				if (isRequired)
					throw new ArgumentException("Model resource '" + resourceUri + "' is missing.");
				return null;
			}
		}

		// The "Noenc" roots hold unencrypted resources: they are read as they are.
		private sealed class PlainDecoder : IDecoder
		{
			public string GetPostfix() => string.Empty;

			public Stream Decode(Stream stream) => stream;
		}

		// One math model (outputs A, B), one neural network of 2 inputs and 2 outputs (A, B) under
		// recognizer "letters", a global alphabet group on it, and two stencils of two symbols:
		// S1 without a polarity, S2 light on dark.
		private static Container CreateContainer(string netOutputs = "<Output Value='A'/><Output Value='B'/>")
		{
			string positions = "<SymbolPositions>" +
			                   "<SymbolPosition AlphabetGroupId='L' X1='0' Y1='0' X2='0.5' Y2='1'/>" +
			                   "<SymbolPosition AlphabetGroupId='L' X1='0.5' Y1='0' X2='1' Y2='1'/>" +
			                   "</SymbolPositions>";
			string xml = "<Model Id='XX'><Name Value='Test land'/>" +
			             "<CountryNameCodes ISO3166-1_Alpha2='XX' ISO3166-1_Alpha3='XXX' ISO3166-1_Numeric='999'/>" +
			             "<MathModels><Generic Id='generic' Mapping='A,B'/></MathModels>" +
			             "<NeuroNetRecognizers><NeuroNetRecognizer Id='letters' SymbolWidth='2' SymbolHeight='1'>" +
			             "<NeuroNet ResourceId='net1'>" + netOutputs + "</NeuroNet></NeuroNetRecognizer></NeuroNetRecognizers>" +
			             "<AlphabetGroups><AlphabetGroup Id='L' Symbols='A,B' RecognizerId='letters'/></AlphabetGroups>" +
			             "<Stencils><Stencil Id='S1'>" + positions + "</Stencil>" +
			             "<Stencil Id='S2'><Polarity Value='WhiteOnBlack'/>" + positions + "</Stencil></Stencils></Model>";

			var container = new Container();
			container.Resources[Root + ".model.xml"] = Encoding.UTF8.GetBytes(xml);

			var mathModel = new MathModel(1, 2, 1, new[] { 1.0 }, new[] { 0.0 }, new[] { 1.0, 2.0 }, 1, 1, 1e-8);
			var stream = new MemoryStream();
			new Dalledor.Modeling.ModelSerializer().Save(mathModel, stream);
			container.Resources[Root + ".models.generic.data"] = stream.ToArray();

			// RCN: sizes (2 inputs, 2 neurons), the skipped inputs, biases, weight rows, 2 trailing.
			stream = new MemoryStream();
			var writer = new BinaryWriter(stream);
			foreach (double value in new double[] { 2, 2, 2, 0, 0, 0, 0, 1, 0, 0, 1, 0, 0 })
				writer.Write(value);
			container.Resources[Root + ".neuro.net1"] = stream.ToArray();
			return container;
		}

		[Fact]
		public void LoaderFindsTheModelAndLoadsItsNetworkAndStencils()
		{
			var loader = new ModelsLoader(CreateContainer(), new PlainDecoder());

			ModelDescription description = Assert.Single(loader.ModelDescriptions);
			Assert.Equal("XX", description.Id);
			Assert.Equal(new[] { "S1", "S2" }, description.Stencils.Select(s => s.Id));

			using (Model model = description.Load())
			{
				NeuroNetRecognizerDefinition net = Assert.Single(model.NeuroNetRecognizers);
				Assert.Equal("letters", net.Id);
				// No Polarity attribute: the network takes dark symbols on light.
				Assert.Equal(StencilPolarity.BlackOnWhite, net.Polarity);

				PlateStencilData s1 = model.Stencils["S1"];
				Assert.Equal(StencilPolarity.BlackOnWhite, s1.Polarity);
				Assert.Equal(StencilPolarity.WhiteOnBlack, model.Stencils["S2"].Polarity);
				StencilSymbol[] symbols = Assert.Single(s1.SymbolsLayouts).Symbols;
				Assert.Equal(new int?[] { 0, 1 }, symbols.Select(s => s.Order));
				Assert.Equal(new[] { "A", "B" }, symbols[0].AlphabetGroup.Alphabet);
				Assert.Equal("letters", symbols[1].AlphabetGroup.RecognizerId);
			}
		}

		[Fact]
		public void RecognitionContextBuildsTheNetworkAndSortsStencilsByPolarity()
		{
			// As the stencil recognizer joins it: a zone context over the loaded model makes the
			// model's recognizers and takes the stencils of each polarity.
			using (Model model = Assert.Single(new ModelsLoader(CreateContainer(), new PlainDecoder()).ModelDescriptions).Load())
			using (var context = new RecogZoneContext(model, new Matrix(8, 8)))
			{
				context.FetchStencils(null);

				Assert.Equal("S1", Assert.Single(context.GetStencils(StencilPolarity.BlackOnWhite)).Id);
				Assert.Equal("S2", Assert.Single(context.GetStencils(StencilPolarity.WhiteOnBlack)).Id);
			}
		}

		[Fact]
		public void NetworkWithMoreChildrenThanOutputsIsAFormatError()
		{
			var container = CreateContainer("<Output Value='A'/><Output Value='B'/><Output Value='C'/>");
			ModelDescription description = Assert.Single(new ModelsLoader(container, new PlainDecoder()).ModelDescriptions);

			Assert.Throws<ModelFormatException>(() => description.Load());
		}
	}
}
