using FFmpeg;

namespace Dalledor.FFmpeg;

// Members of wrappers that read from or free their native object.

public sealed partial class ModuleInfo
{
    private unsafe string GetConfiguration() => Utility.AsManagedString(_get_configuration());

    private unsafe string GetLicense() => Utility.AsManagedString(_get_license());
}

public unsafe partial class AudioConverter
{
    /// <summary>
    /// The class of the resampling context; null before it is allocated.
    /// </summary>
    private Class? GetClass()
        => _context == null ? null : Library.ClassesLookup.GetWrapper(*(AVClass**)_context);
}

public partial class ImageConverter
{
    /// <summary>
    /// The class of the scaling context; null before it is allocated.
    /// </summary>
    private unsafe Class? GetClass()
        => _context == null ? null : Library.ClassesLookup.GetWrapper(*(AVClass**)_context);

    private unsafe void FreeContext()
    {
        var context = _context;
        _context = null;
        if (context != null)
            lib.swscale.sws_freeContext(context);
    }
}

public unsafe partial class Class
{
	/// <summary>
	/// The name the class gives the object (AVClass.item_name).
	/// </summary>
	internal string GetNameOf(void* @object)
	{
		var itemName = (delegate* unmanaged[Cdecl]<void*, sbyte*>)Pointer->item_name;
		return itemName == null ? Name : Utility.AsManagedString(itemName(@object));
	}

	/// <summary>
	/// The category of the object (AVClass.get_category), or that of the class where it gives none.
	/// </summary>
	internal ClassCategory GetCategoryOf(void* @object)
	{
		var getCategory = (delegate* unmanaged[Cdecl]<void*, AVClassCategory>)Pointer->get_category;
		return getCategory == null ? Category : (ClassCategory)getCategory(@object);
	}
}
