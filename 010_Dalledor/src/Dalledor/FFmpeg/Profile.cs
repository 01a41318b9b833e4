/*
 * Wraps a native codec profile entry, keeping its name (empty when the native name is null) and
 * reading the numeric profile ID from the pointer on each access.
 */
using FFmpeg;

namespace Dalledor.FFmpeg;

public unsafe class Profile
{
    private readonly AVProfile* _profile;

    internal Profile(AVProfile* profile)
    {
        _profile = profile;
        Name = Utility.AsManagedString(profile->name) ?? "";
    }

    internal AVProfile* Pointer => _profile;

    /// <inheritdoc cref="AVProfile.name"/>
    public string Name { get; }

    /// <inheritdoc cref="AVProfile.profile"/>
    public int ID => _profile->profile;

    public override string ToString() => Name;
}
