/*
 * Wraps a native object whose first field is a class pointer, and exposes its class, options and
 * children. With no root, the container is its own root, so its options and children read the
 * object pointer directly. With a root, Name and Category check whether the root's pointer is
 * still non-null and fall back to class-level values once it is released.
 */
using System.Runtime.CompilerServices;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    internal unsafe sealed class OptionsContainer : IOptionsContainer, IPointerProvider
    {
        private readonly IPointerProvider _root;
        private readonly void* _object;


        internal OptionsContainer(IPointerProvider root, void* @object)
        {
            this._root = root;
            this._object = @object;
            // Precondition: the object is non-null and its first pointer-sized field points to its
            // class.
            Class = Library.ClassesLookup.GetRequiredWrapper(*(AVClass**)@object);
            this.Options = root is null ? new ObjectOptions(this) : new ObjectOptions(root, this);
            this.Children = root is null ? new ChildObjects(this, (InstanceLookupDelegate)null) : new ChildObjects(root, this);
        }

        void* IPointerProvider.Pointer => _object;


        public Class Class { get; }
        /// <summary>
        /// After the root is released, the object itself is never read, and the class name stands
        /// in for the instance name.
        /// </summary>
        public string Name => _root != null && _root.Pointer == null ? Class.Name : Class.GetNameOf(_object);
        public ClassCategory Category => _root != null && _root.Pointer == null ? Class.Category : Class.GetCategoryOf(_object);
        public ObjectOptions Options { get; }
        public ChildObjects Children { get; }


        public override string ToString() => Name;
    }
}
