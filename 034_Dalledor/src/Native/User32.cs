using System.Security;
using Microsoft.Win32.SafeHandles;

namespace Native
{
}
