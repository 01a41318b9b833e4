using Dalledor;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Core
{
    /// <summary>
    /// Предоставляет свойства видеоканала.
    /// </summary>
    public class VideoChannelProperties
    {
        #region Properties

        /// <summary>	
        /// Получает название видеоканала
        /// </summary>	
        public string ChannelName { get; private set; }

        /// <summary>	
        /// Получает направления движения транспортных средств, настроенные для калибровки определения номерного знака
        /// </summary>	
        [CanBeNull]
        public VehicleDirections VehicleDirections { get; }

        #endregion

        #region Operations

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VideoChannelProperties"/>.
        /// </summary>
        public VideoChannelProperties(string name, VehicleDirections vehicleDirections)
        {
            // VehicleDirections is fixed at construction. Load and Save only fill or read this
            // same instance, and skip it when it is null.
            ChannelName = name;
            VehicleDirections = vehicleDirections;
        }

        /// <summary>
        /// Загружает данные состояния объекта из указанного считывателя.
        /// </summary>
        public void Load(IObjectStorageReader reader, string defaultName)
        {
            Argument.IsNotNull(reader, nameof(reader));

            // A missing parameter falls back to defaultName rather than failing.
            ChannelName = reader.TryReadParameter("ChannelName", "Value", defaultName);

            var vehicleDirections = VehicleDirections;
            if (vehicleDirections != null)
            {
                // With no stored section, defaults are applied so values from an earlier load do
                // not linger.
                var itemReader = reader.TryGetChildStorage(nameof(VehicleDirections));
                if (itemReader != null)
                {
                    vehicleDirections.LoadConfiguration(itemReader);
                }
                else
                {
                    vehicleDirections.SetDefaults();
                }
            }
        }

        /// <summary>
        /// Записывает данные состояния объекта с использованием указанного носителя.
        /// </summary>
        public void Save(IObjectStorageWriter writer)
        {
            Argument.IsNotNull(writer, nameof(writer));

            writer.WriteParameter("ChannelName", "Value", ChannelName);

            var vehicleDirections = VehicleDirections;
            if (vehicleDirections != null)
            {
                // Written under a child named after the property, the same name Load looks for.
                var itemWriter = writer.BeginChildObject(nameof(VehicleDirections));
                vehicleDirections.SaveConfiguration(itemWriter);
                writer.EndChildObject(itemWriter);
            }
        }

        #endregion
    }
}
