using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

  /* user transform rows */
  internal unsafe delegate void TransformCallbackDelegate(
    Native.png_struct* png, 
    Native.png_row_info* row, 
    byte* data
    );
  /* Status row pointers */
  internal unsafe delegate void StatusCallbackDelegate(
    Native.png_struct* png, 
    uint row, 
    int pass
    );
