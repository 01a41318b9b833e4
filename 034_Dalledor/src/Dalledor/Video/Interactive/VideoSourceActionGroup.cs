/*
 * Defines a fixed set of shared action groups, each pairing an identifier, a user-facing display
 * name and a ControlGroup category; actions refer to a group through their Group property.
 */
using Dalledor.Video.Interactive;

namespace Dalledor.Video.Interactive
{
    public class VideoSourceActionGroup : IVideoSourceActionGroup
    {
        /// <summary>
        /// Each Name comes from nameof, so it equals its property name. Preset, Wiper and Power all
        /// map to ControlGroup.Other, so only Name tells those three apart. The class has no Equals
        /// override, so groups compare by reference and these static instances are the ones to
        /// compare against.
        /// </summary>
        public static VideoSourceActionGroup Zoom { get; } = new VideoSourceActionGroup(nameof(Zoom), "Зум", ControlGroup.Zoom);
        public static VideoSourceActionGroup Focus { get; } = new VideoSourceActionGroup(nameof(Focus), "Фокус", ControlGroup.Focus);
        public static VideoSourceActionGroup Iris { get; } = new VideoSourceActionGroup(nameof(Iris), "Диафрагма", ControlGroup.Iris);
        public static VideoSourceActionGroup Pan { get; } = new VideoSourceActionGroup(nameof(Pan), "Поворот", ControlGroup.Pan);
        public static VideoSourceActionGroup Tilt { get; } = new VideoSourceActionGroup(nameof(Tilt), "Наклон", ControlGroup.Tilt);
        public static VideoSourceActionGroup Preset { get; } = new VideoSourceActionGroup(nameof(Preset), "Пресет", ControlGroup.Other);
        public static VideoSourceActionGroup Wiper { get; } = new VideoSourceActionGroup(nameof(Wiper), "Очиститель", ControlGroup.Other);
        public static VideoSourceActionGroup Power { get; } = new VideoSourceActionGroup(nameof(Power), "Питание", ControlGroup.Other);

        public VideoSourceActionGroup(string name, string displayName, ControlGroup controlGroup)
        {
            Name = name;
            DisplayName = displayName;
            ControlGroup = controlGroup;
        }

        public string Name { get; }
        public string DisplayName { get; }
        public ControlGroup ControlGroup { get; }
    }
}
