namespace Dalledor.OpenVINO
{
    /// <summary>
    /// Pairs an LPRNet output blob with the mapping that turns its result indices into the
    /// caller's symbols.
    /// </summary>
    public sealed class LprNetOutputDecoder<T>
    {
        public LprNetOutputDecoder(Blob output, ILprNetMapping<T> mapping)
        {
            Verify.Argument.IsNotNull(output, nameof(output));
            Verify.Argument.IsNotNull(mapping, nameof(mapping));

            Output = output;
            Mapping = mapping;
        }

        public Blob Output { get; }

        public ILprNetMapping<T> Mapping { get; }
    }
}
