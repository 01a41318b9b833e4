using System;
using Dalledor.Setup.Settings;
using Dalledor.Systems.Config;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// Класс, описывающий информации об объединенном компрессоре.
    /// </summary>
    [Serializable]
    public sealed class MultiCompressorInfo : CompressorInfo
    {
        private static readonly Guid GUID = new Guid("{ 0x4114d8f4, 0x9e8, 0x44a8, { 0x91, 0xf7, 0xdf, 0x1a, 0x58, 0x1c, 0x93, 0x14 } }");

        /// <summary>
        /// Must be set through SetCompressor before SaveState or LoadState. MultiCompressor's
        /// constructor does this.
        /// </summary>
        [NonSerialized]
        private MultiCompressor _compressor;

        internal MultiCompressorInfo()
            : base(GUID)
        { }

        /// <summary>
        /// Задает связанный с данной информацией компрессор.
        /// </summary>
        /// <param name="compressor">Компрессор.</param>
        internal void SetCompressor(MultiCompressor compressor)
        {
            Verify.Argument.IsNotNull(compressor, "compressor");
            _compressor = compressor;
        }

        /// <summary>
        /// Сохраняет текущие настройки в мешок свойств PropertyBag.
        /// </summary>
        /// <param name="propertyBag">Мешок свойств.</param>
        public override void SaveState(PropertyBag propertyBag)
        {
            Verify.Argument.IsNotNull(propertyBag, "propertyBag");

            // Each compressor is stored under its Info.Name, so compressors with equal names share
            // one entry.
            foreach (IMatrixCompressor compressor in _compressor.InnerCompressors)
                propertyBag.SetValue(compressor.Info.Name, compressor);
            
            string defaultCompressorName = _compressor.DefaultCompressor != null ? _compressor.DefaultCompressor.Info.Name : string.Empty;
            // No "Default" entry is written when there is no default, and LoadState then reads an
            // empty value.
            if (_compressor.DefaultCompressor != null)
                propertyBag.SetValue("Default", defaultCompressorName);
            
            base.SaveState(propertyBag);
        }

        /// <summary>
        /// Загружает сохраненные настройки из мешка свойств PropertyBag.
        /// </summary>
        /// <param name="propertyBag">Мешок свойств.</param>
        public override void LoadState(PropertyBag propertyBag)
        {
            Verify.Argument.IsNotNull(propertyBag, "propertyBag");

            string defaultValue = propertyBag.GetValue("Default", string.Empty);
            // Without a stored default, the default becomes null; the inner compressors' states
            // are loaded either way.
            bool hasDefault = !string.IsNullOrEmpty(defaultValue);
            if (!hasDefault)
                _compressor.DefaultCompressor = null;

            foreach (IMatrixCompressor compressor in _compressor.InnerCompressors)
            {
                propertyBag.GetValue(compressor.Info.Name, compressor);
                // Ordinal, case-sensitive match. If nothing matches, the previous default is
                // kept. Setting the property raises DefaultCompressorChanged.
                if (hasDefault && compressor.Info.Name.Equals(defaultValue, StringComparison.Ordinal))
                    _compressor.DefaultCompressor = compressor;
            }

            base.LoadState(propertyBag);
        }
    }
}
