using Dalledor.Imaging;
using Dalledor.IPL.Settings;
using Dalledor.Setup;
using Dalledor.Setup.Settings;
using Dalledor.Systems.Config;
using Dalledor.Storage;
using System;
using System.Collections.Generic;

namespace Dalledor.IPL
{
    /// <summary>
    /// Провайдер для алгоритма линейного контрастирования. Используется для создания элементов пользовательской
    /// настройки.
    /// </summary>
    public class LinearContrastAlgProvider : IVideoProcessAlgProvider
    {
        private readonly LinearContrastAlg _alg;

        /// <summary>
        /// Возвращает алгоритм.
        /// </summary>
        [Obsolete]
        public Object Alg
        {
            get { return _alg; }
        }

        /// <summary>
        /// Возвращает имя алгоритма.
        /// </summary>
        public string AlgorithmName
        {
            get { return "LinearContrast"; }
        }

        /// <summary>
        /// Возвращает и устанавливает конфигурацию алгоритма.
        /// </summary>
        public LinearContrastAlgConfiguration Configuration
        {
            // The configuration is held by the algorithm itself, so setting it here changes what
            // Process uses on the next frame.
            get { return _alg.Configuration; }
            set { _alg.Configuration = value; }
        }

        /// <summary>
        /// Возвращает обработчик.
        /// </summary>
        public IVideoFrameProcessor Processor
        {
            get { return _alg; }
        }

        /// <summary>
        /// Возвращает и устанавливает имя алгоритма для отображения пользователю.
        /// </summary>
        public string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// Создает провайдер.
        /// </summary>
        /// <param name="alg">Алгоритм.</param>
        public LinearContrastAlgProvider(LinearContrastAlg alg)
        {
            Verify.Argument.IsNotNull(alg, "alg");

            _alg = alg;
        }

        /// <summary>
        /// Создает провайдер.
        /// </summary>
        public LinearContrastAlgProvider()
        {
            // This provider owns a fresh algorithm, which starts with a default configuration.
            _alg = new LinearContrastAlg();
        }

        /// <summary>
        /// Создает элементы пользовательской настройки алгоритма.
        /// </summary>
        /// <param name="source">Источник видеоданных.</param>
        /// <returns>Элементы пользовательской настройки.</returns>
        public IEnumerable<ISetupControl> CreateSetupControls(Dalledor.Video.IImageProvider source)
        {
            // The setup control is given the same algorithm instance, so changes made in it act on
            // the frames this provider processes.
            return new[] { new LinearContrastSetupControl(_alg, source) };
        }

        /// <summary>
        /// Обрабатывает кадр.
        /// </summary>
        /// <param name="input">Вход.</param>
        /// <param name="output">Выход.</param>
        /// <returns>Признак обработки. True - обработали, False - нет.</returns>
        public bool Process(IImageMatrix input, IImageMatrix output)
        {
            // The return value shows whether the frame was processed.
            return _alg.Process(input, output);
        }

        /// <summary>
        /// Создает конфигурацию по умолчанию.
        /// </summary>
        /// <returns>Конфигурация.</returns>
        public LinearContrastAlgConfiguration CreateDefaultConfiguration()
        {
            return new LinearContrastAlgConfiguration();
        }


        #region IVideoProcessAlgProvider members

        /// <summary>
        /// Возвращает и устанавливает конфигурацию алгоритма.
        /// </summary>
        IVideoProcessAlgConfiguration IVideoProcessAlgProvider.Configuration
        {
            get { return Configuration; }
            set
            {
                Verify.Argument.IsNotNull(value, "value");
                // Only exactly LinearContrastAlgConfiguration is accepted here, so a configuration
                // built for another algorithm is rejected before it can reach the algorithm.
                Verify.Argument.IsOfExactType<LinearContrastAlgConfiguration>(value, "value");

                var cfg = value as LinearContrastAlgConfiguration;
                if (value != null)
                    Configuration = cfg;
            }
        }
        
        /// <summary>
        /// Создает конфигурацию по умолчанию.
        /// </summary>
        /// <returns>Конфигурация.</returns>
        IVideoProcessAlgConfiguration IVideoProcessAlgProvider.CreateDefaultConfiguration()
        {
            return CreateDefaultConfiguration();
        }

        #endregion
    }

    /// <summary>
    /// Конфигурация алгоритма линейного контрастирования. Используется для того, чтобы задать парамерты контрастирования.
    /// </summary>
    public sealed class LinearContrastAlgConfiguration : VideoProcessAlgConfigurationBase
    {
        private double _k1;
        private double _k2;
        private byte _X0;
        private byte _Xn;
        private bool _isActive;
    

        /// <summary>
        /// Возвращает и задает признак активации алгоритма.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                UpdateValue(ref _isActive, value, "IsActive");
            }
        }

        /// <summary>
        /// This default is a literal that has to be kept equal to Defaults.K1 by hand, unlike X0
        /// and Xn, which refer to the constants.
        /// </summary>
        [ConfigurationParameter(Default = 0.05)]
        [Setting("K1", 0.05, 0.0, 1.0, "Процент отбрасываемых точек для минимальной яркости. От 0.0 до 1.0.")]
        /// <summary> Возвращает и задает процент отбрасываемых точек для минимальной яркости. Должно лежать в диапазоне от 0.0 до 1.0. </summary>
        public double K1
        {
            get { return _k1; }
            set
            {
                // The range check runs before UpdateValue, so a K1 outside 0.0 to 1.0 never
                // reaches the field and the previous value is kept.
                Verify.Argument.IsInRange(0, value, 1, "value");
                UpdateValue(ref _k1, value, "K1");
            }
        }

        /// <summary>
        /// This literal default has to be kept equal to Defaults.K2 by hand.
        /// </summary>
        [ConfigurationParameter(Default = 0.05)]
        [Setting("K2", 0.05, 0.0, 1.0, "Процент отбрасываемых точек для максимальной яркости. От 0.0 до 1.0.")]
        /// <summary> Возвращает и задает процент отбрасываемых точек для максимальной яркости. Должно лежать в диапазоне от 0.0 до 1.0. </summary>
        public double K2
        {
            get { return _k2; }
            set
            {
                Verify.Argument.IsInRange(0, value, 1, "value");
                UpdateValue(ref _k2, value, "K2");
            }
        }

        [ConfigurationParameter(Default = Defaults.X0)]
        [Setting("X0", Defaults.X0, 0, 255, "Минимальная яркость.")]
        /// <summary> Возвращает и задает минимальную яркость. </summary>
        public byte X0
        {
            get { return _X0; }
            set
            {
                UpdateValue(ref _X0, value, "X0");
            }
        }

        [ConfigurationParameter(Default = Defaults.Xn)]
        [Setting("Xn", Defaults.Xn, 0, 255, "Максимальная яркость.")]
        /// <summary> Возвращает и задает максимальную яркость. </summary>
        public byte Xn
        {
            get { return _Xn; }
            set
            {
                UpdateValue(ref _Xn, value, "Xn");
            }
        }

        /// <summary>
        /// Создает конфигурацию.
        /// </summary>
        public LinearContrastAlgConfiguration()
        {
            // Without this call the fields would start at zero, giving X0 = 0 and Xn = 0 instead
            // of 1 and 255.
            SetDefaults();
        }

        /// <summary>
        /// Задает параметры по умолчанию.
        /// </summary>
        protected override void SetDefaultsCore()
        {
            // Defaults are assigned through the properties rather than the fields, so the same
            // range checks and UpdateValue path apply.
            IsActive = Defaults.IsActive;
            K1 = Defaults.K1;
            K2 = Defaults.K2;
            X0 = Defaults.X0;
            Xn = Defaults.Xn;
        }

        /// <summary>
        /// Сохраняет параметры в хранилище.
        /// </summary>
        /// <param name="writer">Запись.</param>
        protected override void SaveCore(IObjectStorageWriter writer)
        {
            // These parameter names must match those read in LoadCore; if one side is renamed,
            // loading silently returns the default instead.
            writer.WriteParameter("IsActive", IsActive);
            writer.WriteParameter("K1", K1);
            writer.WriteParameter("K2", K2);
            writer.WriteParameter("X0", X0);
            writer.WriteParameter("Xn", Xn);
        }

        /// <summary>
        /// Загружает параметры из хранилища.
        /// </summary>
        /// <param name="reader">Чтение.</param>
        protected override void LoadCore(IObjectStorageReader reader)
        {
            // A parameter that is absent from storage falls back to its Defaults value, so partial
            // storage still yields a full configuration.
            IsActive = reader.TryReadParameter("IsActive", Defaults.IsActive);
            // Loaded values go through the property setters, so stored K1 and K2 are range-checked
            // just like user input.
            K1 = reader.TryReadParameter("K1", Defaults.K1);
            K2 = reader.TryReadParameter("K2", Defaults.K2);
            X0 = reader.TryReadParameter("X0", Defaults.X0);
            Xn = reader.TryReadParameter("Xn", Defaults.Xn);
        }
        
        /// <summary>
        /// Создает копию.
        /// </summary>
        /// <returns>Копия.</returns>
        public new LinearContrastAlgConfiguration Clone()
        {
            // This hides the base Clone so callers get the concrete configuration type without
            // casting.
            return (LinearContrastAlgConfiguration)CloneCore();
        }

        /// <summary>
        /// Содержит параметры по умолчанию.
        /// </summary>
        public static class Defaults
        {
            /// <summary> Признак активации. </summary>
            public const bool IsActive = false;

            /// <summary> Процент отбрасываемых точек для минимальной яркости. </summary>
            public const double K1 = 0.05;

            /// <summary> Процент отбрасываемых точек для максимальной яркости. </summary>
            public const double K2 = 0.05;

            /// <summary> Минимальная яркость. </summary>
            public const byte X0 = 1;

            /// <summary> Максимальная яркость. </summary>
            public const byte Xn = 255;
        }
    }
}
