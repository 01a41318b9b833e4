/*
 * Recognizes a symbol with a tree of neural networks: each network's outputs lead either to a
 * symbol or to a child network that refines the choice. The root prepares the input once from the
 * image region; every node in the tree shares that input array, so a chosen child runs on the same
 * data without preparing it again. The final confidence is the product of the winning scores along
 * the path, and disposing the root disposes the whole tree.
 */
using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Recar2.Models;
using MV = Dalledor.Verify;
using Polarity = Dalledor.IPL.Neuronet.Polarity;

namespace Recar2.Algorithms
{
    internal sealed class NeuroNetRecognizer : IDisposable
    {
        #region Fields and props

        private readonly Dalledor.IPL.Neuronet.NetworkDataPreparator _newNetworkDataPreparator;
        private readonly Dalledor.NeuroNet.INeuroNet<double> _neuroNet;
        /// <summary>
        /// Per output index, either _children or _symbols holds an entry; each array is null when
        /// no output uses it, and otherwise has null at the other kind's indices.
        /// </summary>
        private readonly NeuroNetRecognizer[] _children;
        private readonly string[]             _symbols;
        private readonly double[]             _input;
        private readonly double[]             _output;

        [NotNull]
        public NeuroNetRecognizerDefinition Definition { get; }

        [NotNull]
        public IReadOnlyList<string> SupportedSymbols { get; }

        #endregion
        
        #region Construction

        public NeuroNetRecognizer(NeuroNetRecognizerDefinition definition)
            : this(definition, null, null)
        {
        }

        /// <summary>
        /// Builds one node; the public constructor starts at definition.Root, and children are
        /// built recursively with the same definition and the parent's input array.
        /// </summary>
        private NeuroNetRecognizer(NeuroNetRecognizerDefinition definition, [CanBeNull] NeuroNetNode root, [CanBeNull] double[] input)
        {
            MV.Argument.IsNotNull(definition, nameof(definition));

            if (root == null)
            {
                root  = definition.Root;
            }

            if(input == null)
            {
                // Only the root allocates the input buffer, sized for its first layer.
                input = new double[root.NeuroData.Layers[0].InputsNum];
            }

            Definition = definition;

            int symbolWidth = this.Definition.SymbolWidth;
            int symbolHeight = this.Definition.SymbolHeight;
            int outputCount;
            int normalizationMethod = this.Definition.NormalizationMethod;
            _newNetworkDataPreparator = new Dalledor.IPL.Neuronet.NetworkDataPreparator(
                new Dalledor.IPL.Neuronet.NetworkDefinition(symbolWidth, symbolHeight,
                    Convert(Definition.Polarity), normalizationMethod)
            );

            _neuroNet = Dalledor.NeuroNet.NeuroNet.Create<double>(root.NeuroData);
            _input = input;
            outputCount = _neuroNet.OutputsCount;
            _output = new double[outputCount];
            
            // Each network output must map to exactly one child node.
            if (root.Children.Count != outputCount)
            {
                _neuroNet.Dispose();
                throw new ArgumentException(@"Invalid neuronet recognizer definition: unexpected children count.", nameof(definition));
            }

            try
            {
                for (int i = 0; i < outputCount; i++)
                {
                    INeuroNetTreeNode node = root.Children[i];

                    switch (node)
                    {
                        case NeuroNetOutputNode outputNode:
                            if (_symbols == null)
                            {
                                _symbols = new string[outputCount];
                            }
                            _symbols[i] = outputNode.Output;
                            break;

                        case NeuroNetNode nestedNode:
                            // Children read the shared input array, so their networks must take
                            // the same number of inputs.
                            if (nestedNode.NeuroData.Layers[0].InputsNum != _neuroNet.InputsCount)
                            {
                                throw new ArgumentException(@"Invalid neuronet recognizer definition: incompatible neuro networks detected.", nameof(definition));
                            }
                            if (_children == null)
                            {
                                _children = new NeuroNetRecognizer[outputCount];
                            }
                            _children[i] = new NeuroNetRecognizer(definition, nestedNode, input);
                            break;

                        default:
                            throw new ArgumentException(@"Invalid neuronet recognizer definition: invalid node type detected.", nameof(definition));
                    }
                }
            }
            catch
            {
                // On any failure, frees this network and the children built so far before
                // rethrowing, since the caller never receives the object to dispose.
                _neuroNet.Dispose();
                if (_children != null)
                {
                    foreach (NeuroNetRecognizer child in _children)
                    {
                        child?.Dispose();
                    }
                }
                throw;
            }
            
            SupportedSymbols = root.SupportedSymbols;
        }

        #endregion
        
        #region Algorithm

        public NetOutput Recognize(Matrix matrix, Rectangle bounds, StencilPolarity polarity)
        {
            MV.Argument.IsNotNull(matrix, nameof(matrix));
            MV.State.IsNotDisposed(this, IsDisposed);

            // Fills the shared input from the bounds region with the given polarity; the private
            // Recognize then runs this node and any chosen children on it.
            _newNetworkDataPreparator.PrepareInput(matrix, Convert(polarity), bounds, _input);
            
            return Recognize();
        }

        private NetOutput Recognize()
        {
            _neuroNet.Propagate(_input, _output);

            // Ties keep the lowest index, as only a strictly larger output wins.
            int outIndex = 0;
            double max = _output[outIndex];
            for (int i = 1; i < _output.Length; i++)
            {
                double outLevel = _output[i];
                if (outLevel > max)
                {
                    max = outLevel;
                    outIndex = i;
                }
            }

            NeuroNetRecognizer child = _children?[outIndex];

            if (child != null)
            {
                NetOutput childOutput = child.Recognize();
                // Example: 0.9 here and 0.8 in the child give 0.72.
                return new NetOutput(childOutput.Char, max * childOutput.Confidence);
            }

            return new NetOutput(_symbols[outIndex], max);
        }
        
        #endregion

        #region Helper functions

        private static Polarity Convert(StencilPolarity polarity)
        {
            // Only the two known polarities map; any other value throws.
            switch (polarity)
            {
                case StencilPolarity.WhiteOnBlack: return Polarity.InvertedMonochrome;
                case StencilPolarity.BlackOnWhite: return Polarity.Monochrome;
                default: throw new ArgumentOutOfRangeException(nameof(polarity), polarity, null);
            }
        }

        #endregion

        #region IDisposable

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            // Repeated calls do nothing; children are disposed recursively.
            if (!IsDisposed)
            {
                _neuroNet.Dispose();
                if (_children != null)
                {
                    foreach (NeuroNetRecognizer child in _children)
                    {
                        child?.Dispose();
                    }
                }
                IsDisposed = true;
            }
        }

        #endregion
    }
}
