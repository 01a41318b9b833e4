#pragma warning disable CS0618 // Obsolete
namespace Native;
#pragma warning restore CS0618 // Obsolete
