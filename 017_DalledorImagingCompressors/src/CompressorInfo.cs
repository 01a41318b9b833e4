using System;
using System.Collections.Generic;
using Dalledor.Setup.Settings;
using Dalledor.Systems.Config;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// Класс, описывающий сжимающее устройство
    /// </summary>
    [Serializable]
    public class CompressorInfo : IEquatable<CompressorInfo>, IConfigurationValue
    {
        /// <summary>
        /// Identity of the compressor type. Equals and GetHashCode use only this value, and stream
        /// headers carry it, so name, version and extensions never affect matching.
        /// </summary>
        private readonly Guid _guid;
        private readonly string _name;
        private readonly string _description;
        private readonly Version _version;
        private readonly string _fileExtensions;

        /// <summary>
        /// Получает уникальный идентификатор типа.
        /// </summary>
        public Guid Guid
        {
            get { return _guid; }
        }

        /// <summary>
        /// Получает название сжимающего устройства.
        /// </summary>
        public virtual string Name
        {
            get { return _name; }
        }
        
        /// <summary>
        /// Получает краткое описание сжимающего устройства.
        /// </summary>
        public virtual string Description
        {
            get { return _description; }
        }
        
        /// <summary>
        /// Получает версию сжимающего устройства.
        /// </summary>
        public virtual Version Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Получает список возможных расширений.
        /// </summary>
        public virtual string FileExtensions
        {
            get { return _fileExtensions; }
        }

        
        /// <summary>
        /// Получает список доступных для редактирования настроек.
        /// </summary>
        [CanBeNull]
        public virtual IEnumerable<IGeneralSetting> Settings
        {
            // Null by default, and SaveState and LoadState then do nothing. Derived classes return
            // the settings they expose for editing and persistence.
            get{ return null; }
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="guid">Идентификатор типа.</param>
        public CompressorInfo(Guid guid)
            : this(guid, string.Empty, new Version())
        { }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="guid">Идентификатор типа.</param>
        /// <param name="name">Полное имя.</param>
        public CompressorInfo(Guid guid, string name)
            : this(guid, name, new Version(), string.Empty)
        { }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="guid">Идентификатор типа.</param>
        /// <param name="name">Полное имя.</param>
        /// <param name="version">Версия.</param>
        public CompressorInfo(Guid guid, string name, Version version)
            : this(guid, name, version, string.Empty)
        { }
        
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="guid">Идентификатор типа.</param>
        /// <param name="name">Полное имя.</param>
        /// <param name="description">Краткое описание.</param>
        /// <param name="version">Версия.</param>
        public CompressorInfo(Guid guid, string name, Version version, string description)
            : this(guid, name, version, description, string.Empty)
        {}
            
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="guid">Идентификатор типа.</param>
        /// <param name="name">Полное имя.</param>
        /// <param name="description">Краткое описание.</param>
        /// <param name="version">Версия.</param>
        /// <param name="fileExtension">Список возможных расширений файла.</param>
        public CompressorInfo(Guid guid, string name, Version version, string description,
                              string fileExtension)
        {
            // Values are stored as given and null is not rejected. Shorter constructors pass an
            // empty string and a 0.0 version. Derived classes such as MediaCompressorInfo override
            // the properties instead of reading these fields.
            _guid = guid;
            _name = name;
            _version = version;
            _description = description;
            _fileExtensions = fileExtension;
        }

        /// <summary>
        /// Проверяет два экземпляра класса ImageCompressorInfo на идентичность.
        /// </summary>
        /// <param name="info">Сравниваемый экземпляр класса.</param>
        /// <returns>true - экземпляры идентичны; false - нет.</returns>
        public bool Equals(CompressorInfo info)
        {
            if (info == null)
                return false;

            // Two instances with the same Guid are equal even when their names, versions or
            // runtime types differ.
            return ReferenceEquals(this, info) || 
                   info.Guid.Equals(Guid);
        }

        /// <summary>
        /// Проверяет два объекта на идентичность.
        /// </summary>
        /// <param name="obj">Cравниваемый объект.</param>
        /// <returns>true - объекты идентичны; false - нет.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // This overload accepts only objects whose type is exactly CompressorInfo. An instance
            // of a derived class passed here is equal only by reference.
            return ReferenceEquals(this, obj) ||
                   (obj.GetType() == typeof(CompressorInfo) && 
                    Equals((CompressorInfo)obj));
        }

        /// <summary>
        /// Возвращает хэш-код объекта.
        /// </summary>
        /// <returns>Хэш-код.</returns>
        public override int GetHashCode()
        {
            // Hashes only the Guid, which keeps it consistent with Equals.
            return Guid.GetHashCode();
        }

        /// <summary>
        /// Возвращает краткое текстовое описание сжимающего устройства.
        /// </summary>
        /// <returns>Описание объекта.</returns>
        public override string ToString()
        {
            // Empty when the instance was built from a Guid alone.
            return Name;
        }

        /// <summary>
        /// Применяет настройки компрессора.
        /// </summary>
        /// <param name="info">Объект с новыми настройками.</param>
        public virtual void Apply(CompressorInfo info)
        {}

        /// <summary>
        /// Сохраняет текущие настройки в мешок свойств PropertyBag.
        /// </summary>
        /// <param name="propertyBag">Мешок свойств.</param>
        public virtual void SaveState(PropertyBag propertyBag)
        {
            if (Settings == null) return;

            // Each setting reads and writes its own value in the shared bag.
            foreach (IGeneralSetting setting in Settings)
                setting.SaveToConfig(propertyBag);
        }

        /// <summary>
        /// Загружает сохраненные настройки из мешка свойств PropertyBag.
        /// </summary>
        /// <param name="propertyBag">Мешок свойств.</param>
        public virtual void LoadState(PropertyBag propertyBag)
        {
            if (Settings == null) return;

            foreach (IGeneralSetting setting in Settings)
                setting.LoadFromConfig(propertyBag);
        }
    }
}
