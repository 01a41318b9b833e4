/*
 * A registry of pixel-format converters keyed by source and target ImageDataFormat, plus the
 * built-in unsafe per-row routines that fill it. The static constructor creates the dictionary and
 * then registers every built-in pair, so lookups by other members of this partial class find all
 * built-in pairs already present. Each public RegisterConverter overload checks its arguments,
 * wraps a delegate in the matching converter class, and passes it to RegisterConverterCore, which
 * adds it under a lock. The raw routines all share one signature (source pointer and stride,
 * target pointer and stride, width, height) and walk the image row by row, so any row padding is
 * skipped rather than converted.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Runtime.CompilerServices;
namespace Dalledor.
Imaging    {
  [ SuppressUnmanagedCodeSecurity ]
  public static partial class ColorSpaceConverter
  {
    #region Private static fileds
    /// <summary>
    /// Maps a (source format, target format) pair to its converter; it holds at most one converter
    /// per pair, and it is only changed inside a lock on _syncRoot.
    /// </summary>
    static readonly Dictionary<ConverterKey,IColorConverter> _converters;
    /// <summary>
    /// Private lock object that serializes RegisterConverterCore and UnregisterConverterCore.
    /// </summary>
    static readonly object                                   _syncRoot = new object();
    #endregion
    #region Static constructor
    /// <summary>
    /// Runs once, before the first use of the class, so every built-in converter is registered
    /// before any lookup.
    /// </summary>
    static ColorSpaceConverter()
    {
      // The dictionary must exist before RegisterBuiltInConverters runs, because each built-in
      // registration adds to it.
      _converters = new Dictionary<ConverterKey,IColorConverter>(new ConverterKeyEqualityComparer());
      RegisterBuiltInConverters();
    }
    #endregion
    #region Private static methods
    /// <summary>
    /// Shared by every RegisterConverter overload; the key comes from the converter itself, so it
    /// can be built outside the lock.
    /// </summary>
    static void RegisterConverterCore(IColorConverter converter)
    {
      ConverterKey key=ConverterKey.Create(converter);                              
                                                                                    
      lock (_syncRoot) 
      {
        // The duplicate check and the Add happen under the same lock, so two threads registering
        // the same pair cannot both pass the check; the second call throws an argument error
        // instead.
        Verify.Argument.IsFalse(_converters.ContainsKey(key),"converter","This converter is already registered.");
        _converters.Add(key,converter);
      }            
    }
    /// <summary>
    /// Removes the converter for one format pair; the key is built from the formats alone, without
    /// a converter instance.
    /// </summary>
    static void UnregisterConverterCore(ImageDataFormat sourceFormat,ImageDataFormat targetFormat)
    {      
      ConverterKey key=ConverterKey.Create(sourceFormat,targetFormat);              
                                                                                    
      lock (_syncRoot) 
      {
        // Remove returns false when the pair was never registered, and Verify turns that into an
        // argument error, so unregistering twice throws on the second call.
        Verify.Argument.IsTrue(_converters.Remove(key),"targetFormat","This converter is not registered.");
      }            
    }        
    #endregion
  	#region Public static methods
    /// <summary>
    /// Registers a ready-made converter object; a null converter is rejected here, before any key
    /// is built.
    /// </summary>
    public static void RegisterConverter(IColorConverter converter)
    {
      Verify.Argument.IsNotNull(converter,"converter");
      RegisterConverterCore(converter);
    }
    /// <summary>
    /// Wraps a managed delegate that receives whole ImageData objects for the source and target.
    /// </summary>
    public static void RegisterConverter(ImageDataFormat      sourceFormat,
                                         ImageDataFormat      targetFormat,
                                         Action<ImageData,ImageData> conversionDelegate)
    {
      Verify.Argument.IsNotNull(sourceFormat       ,"sourceFormat");      
      Verify.Argument.IsNotNull(targetFormat       ,"targetFormat");      
      Verify.Argument.IsNotNull(conversionDelegate ,"conversionDelegate");      
      
      // Null checks come first, so the wrapper object is never built from a null argument.
      RegisterConverterCore( new DelegateColorConverter(sourceFormat,targetFormat,conversionDelegate) );
    }
    /// <summary>
    /// Wraps a delegate for packed-to-packed conversions; checks and registration match the other
    /// overloads, and only the wrapper class differs.
    /// </summary>
    public static void RegisterConverter(ImageDataFormat             sourceFormat,
                                         ImageDataFormat             targetFormat,
                                         PackedToPackedConversionDelegate conversionDelegate)  
    {
      Verify.Argument.IsNotNull(sourceFormat       ,"sourceFormat");      
      Verify.Argument.IsNotNull(targetFormat       ,"targetFormat");      
      Verify.Argument.IsNotNull(conversionDelegate ,"conversionDelegate");      
      RegisterConverterCore( new DelegatePackedToPackedColorConverter(sourceFormat,targetFormat,conversionDelegate) );
    }
    /// <summary>
    /// The unsafe overloads differ only in delegate type: packed-to-planar here, then
    /// packed-to-packed and planar-to-packed below, each with its own wrapper class.
    /// </summary>
    public unsafe static void RegisterConverter(ImageDataFormat                     sourceFormat,
                                                ImageDataFormat                     targetFormat,
                                                UnsafePackedToPlanarConversionDelegate  conversionDelegate)  
    {
      Verify.Argument.IsNotNull(sourceFormat       ,"sourceFormat");      
      Verify.Argument.IsNotNull(targetFormat       ,"targetFormat");      
      Verify.Argument.IsNotNull(conversionDelegate ,"conversionDelegate");      
      RegisterConverterCore( new UnsafeDelegatePackedToPlanarColorConverter(sourceFormat,targetFormat,conversionDelegate) );
    }
    public unsafe static void RegisterConverter(ImageDataFormat                     sourceFormat,
                                                ImageDataFormat                     targetFormat,
                                                UnsafePackedToPackedConversionDelegate  conversionDelegate)  
    {
      Verify.Argument.IsNotNull(sourceFormat       ,"sourceFormat");      
      Verify.Argument.IsNotNull(targetFormat       ,"targetFormat");      
      Verify.Argument.IsNotNull(conversionDelegate ,"conversionDelegate");      
      RegisterConverterCore( new UnsafeDelegatePackedToPackedColorConverter(sourceFormat,targetFormat,conversionDelegate) );
    }
   public unsafe static void RegisterConverter(ImageDataFormat                     sourceFormat,
                                               ImageDataFormat                     targetFormat,
                                               UnsafePlanarToPackedConversionDelegate  conversionDelegate)  
    {
      Verify.Argument.IsNotNull(sourceFormat       ,"sourceFormat");      
      Verify.Argument.IsNotNull(targetFormat       ,"targetFormat");      
      Verify.Argument.IsNotNull(conversionDelegate ,"conversionDelegate");      
      RegisterConverterCore( new UnsafeDelegatePlanarToPackedColorConverter(sourceFormat,targetFormat,conversionDelegate) );
    }    

    /// <summary>
    /// Public entry for removal: both formats must be non-null, and the pair must have been
    /// registered earlier, or UnregisterConverterCore throws.
    /// </summary>
    public static void UnregisterConverter(ImageDataFormat sourceFormat,ImageDataFormat targetFormat)
    {
      Verify.Argument.IsNotNull(sourceFormat,"sourceFormat"); 
      Verify.Argument.IsNotNull(targetFormat,"targetFormat");       
      UnregisterConverterCore(sourceFormat,targetFormat);
    }
    #endregion
    #region Conversion
    /// <summary>
    /// Every pair passed in here must be distinct. Because RegisterConverterCore throws on a
    /// duplicate, a repeated pair would make the static constructor fail and the class unusable.
    /// </summary>
    unsafe static void RegisterBuiltInConverters()
    {
      // Y8 sources               
      RegisterConverter(ImageDataFormat.Y8,ImageDataFormat.Y8,   Y8_to_Y8 );           
      RegisterConverter(ImageDataFormat.Y8,ImageDataFormat.Y16,  Y8_to_Y16  );
      RegisterConverter(ImageDataFormat.Y8,ImageDataFormat.BGR555,Y8_to_BGR555  );
      RegisterConverter(ImageDataFormat.Y8,ImageDataFormat.BGR565,Y8_to_BGR565  );
      RegisterConverter(ImageDataFormat.Y8,ImageDataFormat.BGR24, Y8_to_BGR24   );
      RegisterConverter(ImageDataFormat.Y8,ImageDataFormat.BGRX32,Y8_to_BGRX32  );            
      
      // Y16 sources      
      RegisterConverter(ImageDataFormat.Y16,ImageDataFormat.Y8,  Y16_to_Y8 );    
      RegisterConverter(ImageDataFormat.Y16,ImageDataFormat.Y16, Y16_to_Y16);      
      RegisterConverter(ImageDataFormat.Y16,ImageDataFormat.BGR24, Y16_to_BGR24 );
      RegisterConverter(ImageDataFormat.Y16,ImageDataFormat.BGRX32,Y16_to_BGRX32);
                  
      // BGR555 sources      
      RegisterConverter(ImageDataFormat.BGR555,ImageDataFormat.Y8,  BGR555_to_Y8 );    
      RegisterConverter(ImageDataFormat.BGR555,ImageDataFormat.Y16, BGR555_to_Y16 );    
      // One routine serves both 16-bit RGB layouts for the same-format copy, since copying does
      // not depend on how the bits are split into channels.
      RegisterConverter(ImageDataFormat.BGR555,ImageDataFormat.BGR555,RGB16_to_RGB16 );    
      RegisterConverter(ImageDataFormat.BGR555,ImageDataFormat.BGR565,BGR555_to_BGR565 );    
      RegisterConverter(ImageDataFormat.BGR555,ImageDataFormat.BGR24, BGR555_to_BGR24 );
      
      // BGR565 sources       
      RegisterConverter(ImageDataFormat.BGR565,ImageDataFormat.Y8,  BGR565_to_Y8 );    
      RegisterConverter(ImageDataFormat.BGR565,ImageDataFormat.Y16, BGR565_to_Y16);    
      RegisterConverter(ImageDataFormat.BGR565,ImageDataFormat.BGR555,BGR565_to_BGR555 );
      RegisterConverter(ImageDataFormat.BGR565,ImageDataFormat.BGR565,RGB16_to_RGB16);
      RegisterConverter(ImageDataFormat.BGR565,ImageDataFormat.BGR24, BGR565_to_BGR24);
              
      // BGR24 sources                               
      RegisterConverter(ImageDataFormat.BGR24,ImageDataFormat.Y8,  BGR24_to_Y8 );    
      RegisterConverter(ImageDataFormat.BGR24,ImageDataFormat.Y16, BGR24_to_Y16);
      RegisterConverter(ImageDataFormat.BGR24,ImageDataFormat.BGR555,BGR24_to_RGB555 );
      RegisterConverter(ImageDataFormat.BGR24,ImageDataFormat.BGR565,BGR24_to_RGB565 );
      RegisterConverter(ImageDataFormat.BGR24,ImageDataFormat.BGR24, BGR24_to_BGR24  );
      RegisterConverter(ImageDataFormat.BGR24,ImageDataFormat.BGRX32, BGR24_to_BGRX32 );
      
      // 32-bit sources      
      RegisterConverter(ImageDataFormat.BGRX32,ImageDataFormat.Y8,   BGRX32_to_Y8 ); 
      RegisterConverter(ImageDataFormat.BGRX32,ImageDataFormat.Y16,  BGRX32_to_Y16); 
      RegisterConverter(ImageDataFormat.BGRX32,ImageDataFormat.BGR24, BGRX32_to_BGR24); 
      RegisterConverter(ImageDataFormat.BGRX32,ImageDataFormat.BGRX32,BGRX32_to_BGRX32); 

      RegisterConverter(ImageDataFormat.Y411,ImageDataFormat.Y8,            Y411_to_Y8 );      
      RegisterConverter(ImageDataFormat.Y411,ImageDataFormat.BGR24,           Y411_to_BGR24 );
      
      // 422 YUV sources      
      RegisterConverter(ImageDataFormat.YUY2,ImageDataFormat.YUY2,     Y16_to_Y16);
      RegisterConverter(ImageDataFormat.YUY2,ImageDataFormat.Y8,      YUY2_to_Y8);
      RegisterConverter(ImageDataFormat.YUY2,ImageDataFormat.Y16,     YUY2_to_Y16);      
      RegisterConverter(ImageDataFormat.YUY2,ImageDataFormat.BGR24,    YUY2_to_BGR24);

      RegisterConverter(ImageDataFormat.UYVY,ImageDataFormat.UYVY,    Y16_to_Y16);      
      RegisterConverter(ImageDataFormat.UYVY,ImageDataFormat.Y8,     UYVY_to_Y8);
      RegisterConverter(ImageDataFormat.UYVY,ImageDataFormat.Y16,    UYVY_to_Y16);
      RegisterConverter(ImageDataFormat.UYVY,ImageDataFormat.BGR24,   UYVY_to_BGR24);

      // 444 YUV sources      
      RegisterConverter(ImageDataFormat.IYU2,ImageDataFormat.IYU2,    BGR24_to_BGR24);
      RegisterConverter(ImageDataFormat.IYU2,ImageDataFormat.Y8,     IYU2_to_Y8);      
      RegisterConverter(ImageDataFormat.IYU2,ImageDataFormat.BGR24,   IYU2_to_BGR24);

      // Binary sources
      RegisterBinaryConverters();     
      // NV sources      
      RegisterNV12Converters();
      RegisterNV21Converters();
      // Planar YUV sources
      RegisterYUV410PConverters();
      RegisterYUV411PConverters();
      RegisterYUV420PConverters();
      RegisterYUV422PConverters();
      RegisterYUV444PConverters();
    }
    #endregion
    #region Binary conversions
    /// <summary>
    /// Registers all conversions whose source is the 1-bit Binary format.
    /// </summary>
    unsafe static void RegisterBinaryConverters()
    {
      ImageDataFormat binary=ImageDataFormat.Binary;
      RegisterConverter(binary,binary,                 BIN_to_BIN   );
      RegisterConverter(binary,ImageDataFormat.Y8,     BIN_to_Y8    );
      RegisterConverter(binary,ImageDataFormat.Y16,    BIN_to_Y16   );
      RegisterConverter(binary,ImageDataFormat.BGR555, BIN_to_RGB555);
      RegisterConverter(binary,ImageDataFormat.BGR565, BIN_to_RGB565);
      RegisterConverter(binary,ImageDataFormat.BGR24,  BIN_to_BGR24 );
      RegisterConverter(binary,ImageDataFormat.BGRX32, BIN_to_BGRX32);
    }
    /// <summary>
    /// Binary rows are packed eight pixels to a byte, so a row takes width/8 bytes rounded up.
    /// </summary>
    unsafe public static void BIN_to_BIN(byte* source,int sourceStride,
                                         byte* target,int targetStride,
                                         int width,int height)
    {
      // Rounds up to whole bytes. For example, width 10 gives 10/8 = 1 plus 1 for the remainder of
      // 2, so 2 bytes per row.
      int length=width/8+(width%8==0 ? 0 : 1);
      // When neither image has row padding, the rows are contiguous and a single block copy of
      // length*height bytes does the job.
      if (sourceStride==length && targetStride==length) {
        ImagingUtility.CopyMemory(source,target,length*height);
      } else {
        // The loop tests for equality with the end pointer and steps by exactly sourceStride, so
        // it stops after height rows; height 0 copies nothing, and a negative stride for a
        // bottom-up image also reaches the end.
        byte* pEndOfImage=source+sourceStride*height;
        while (source!=pEndOfImage)
        {
          ImagingUtility.CopyMemory(source,target,length);
          source+=sourceStride;
          target+=targetStride;
        }
      }
    }
    /// <summary>
    /// Expands each bit to a full 8-bit sample, with 1 giving 255 and 0 giving 0. Bits are read
    /// from the least significant end of each byte.
    /// </summary>
    unsafe public static void BIN_to_Y8(byte* source,int sourceStride,
                                        byte* target,int targetStride,
                                        int width,int height)
    {
      for (int y=0;y<height;y++)
      {
        byte* pLineSource=source+sourceStride*y;
        byte* pLineTarget=target+targetStride*y;
        // bit starts at 8 so that the first pixel of each row loads a fresh byte. Each row
        // therefore begins on its own byte boundary, and unused bits at the end of a row are
        // ignored.
        byte bits=0;
        int  bit=8;
        for (int x=0;x<width;x++)
        {
          // Loads the next byte every eight pixels. For example, pixel 9 of a row reads bit 0 of
          // the row's second byte.
          if (bit==8) { bits=*(pLineSource++); bit=0; }
          *(pLineTarget++)=(byte) (((bits>>bit++)&1)*255);
        }
      }
    }
    /// <summary>
    /// Same bit walk as BIN_to_Y8, but writes 16-bit samples: a set bit gives 0xFFFF and a clear
    /// bit gives 0.
    /// </summary>
    unsafe public static void BIN_to_Y16(byte* source,int sourceStride,
                                         byte* target,int targetStride,
                                         int width,int height)
    {
      for (int y=0;y<height;y++)
      {
        byte*   pLineSource=source+sourceStride*y;
        ushort* pLineTarget=(ushort*)(target+targetStride*y);
        byte bits=0;
        int  bit=8;
        for (int x=0;x<width;x++)
        {
          if (bit==8) { bits=*(pLineSource++); bit=0; }
          *(pLineTarget++)=(ushort) (((bits>>bit++)&1)*0xFFFF);
        }
      }
    }
    /// <summary>
    /// A set bit gives 0x7FFF, which fills all three 5-bit channels with white and leaves the top
    /// bit clear; a clear bit gives black.
    /// </summary>
    unsafe public static void BIN_to_RGB555(byte* source,int sourceStride,
                                            byte* target,int targetStride,
                                            int width,int height)
    {
      for (int y=0;y<height;y++)
      {
        byte*   pLineSource=source+sourceStride*y;
        ushort* pLineTarget=(ushort*)(target+targetStride*y);
        byte bits=0;
        int  bit=8;
        for (int x=0;x<width;x++)
        {
          if (bit==8) { bits=*(pLineSource++); bit=0; }
          *(pLineTarget++)=(ushort) (((bits>>bit++)&1)*0x7FFF);
        }
      }
    }
    /// <summary>
    /// A set bit gives 0xFFFF, which fills the 5-6-5 channels with white.
    /// </summary>
    unsafe public static void BIN_to_RGB565(byte* source,int sourceStride,
                                            byte* target,int targetStride,
                                            int width,int height)
    {
      for (int y=0;y<height;y++)
      {
        byte*   pLineSource=source+sourceStride*y;
        ushort* pLineTarget=(ushort*)(target+targetStride*y);
        byte bits=0;
        int  bit=8;
        for (int x=0;x<width;x++)
        {
          if (bit==8) { bits=*(pLineSource++); bit=0; }
          *(pLineTarget++)=(ushort) (((bits>>bit++)&1)*0xFFFF);
        }
      }
    }
    /// <summary>
    /// Writes the same 0 or 255 value to all three bytes of each 24-bit pixel, giving black or
    /// white gray.
    /// </summary>
    unsafe public static void BIN_to_BGR24(byte* source,int sourceStride,
                                           byte* target,int targetStride,
                                           int width,int height)
    {
      for (int y=0;y<height;y++)
      {
        byte* pLineSource=source+sourceStride*y;
        byte* pLineTarget=target+targetStride*y;
        byte bits=0;
        int  bit=8;
        for (int x=0;x<width;x++)
        {
          if (bit==8) { bits=*(pLineSource++); bit=0; }
          byte value=(byte) (((bits>>bit++)&1)*255);
          pLineTarget[0]=value;
          pLineTarget[1]=value;
          pLineTarget[2]=value;
          pLineTarget+=3;
        }
      }
    }
    /// <summary>
    /// Each 32-bit pixel always gets 0xFF in its top byte. A set bit adds 0x00FFFFFF for white, so
    /// the pixel becomes 0xFFFFFFFF; a clear bit leaves 0xFF000000.
    /// </summary>
    unsafe public static void BIN_to_BGRX32(byte* source,int sourceStride,
                                            byte* target,int targetStride,
                                            int width,int height)
    {
      for (int y=0;y<height;y++)
      {
        byte* pLineSource=source+sourceStride*y;
        uint* pLineTarget=(uint*)(target+targetStride*y);
        byte bits=0;
        int  bit=8;
        for (int x=0;x<width;x++)
        {
          if (bit==8) { bits=*(pLineSource++); bit=0; }
          *(pLineTarget++)=0xFF000000u | (uint) (((bits>>bit++)&1)*0x00FFFFFF);
        }
      }
    }
    #endregion
    #region Indexed to non-indexed conversions
    /// <summary>
    /// Converts a pointer given as IntPtr and forwards to the byte* overload below.
    /// </summary>
    public unsafe static void Y8IndexedToMatrix(IntPtr scan0,int width,int height,int stride,Matrix matrix,Color24[] palette)
    {
      Y8IndexedToMatrix((byte*) (void*) scan0,width,height,stride,matrix,palette);
    }
    // Low-level method
    public unsafe static void Y8IndexedToMatrix(byte* scan0,int width,int height,int stride,Matrix matrix,Color24[] palette)
    {
      Verify.Argument.IsNotNull(matrix,"matrix");
      Verify.Argument.IsNotNull(palette,"palette");
      
      // map to Y8 palette
      byte[] palette8=new byte[palette.Length];
      // identityMapping stays true only if every palette entry's luminance equals its own index,
      // as in a 256-entry gray ramp. In that case the indices already are the Y8 values. An empty
      // palette leaves it true.
      bool   identityMapping=true;
      for (int i=0;i<palette.Length;i++) 
      {
         Color24 color=palette[i];
         byte  y=PixelColorUtils.RGB24toY8(color.R,color.G,color.B);
         palette8[i]=y;  
         // One mismatch is enough to require the lookup path.
         if (y!=i) identityMapping=false;
      }
      // The matrix is resized to width by height before it is pinned or locked, so both paths
      // below write into storage of the final size.
      matrix.Resize(width,height);
      
      // Lookup path: each index byte is replaced by its precomputed gray level.
      if (!identityMapping)
      {
         // Transfrom indices to Y8 colors              
         fixed (byte* dest=matrix.Data) 
         fixed (byte* map=palette8) 
         {
           byte* pElem=dest;
           // Source rows are walked by stride, but output elements are written one after another,
           // width per row, so the matrix storage receives packed rows.
           for (byte* pLine=scan0, pEndOfImage=scan0+stride*height; pLine!=pEndOfImage; pLine+=stride)
           {
             byte* pEndOfLine=pLine+width;
             for (byte* p=pLine;p!=pEndOfLine;p++)
             {
               *(pElem++)=map[*p];               
             }
           }           
         }
      }
      else
      {
        // Identity path: the matrix is locked as Y8 image data and the indices are copied with the
        // row copy, using the slice's own stride. The using block releases the lock afterwards.
        using(ImageData y8data=matrix.LockData()) 
        {
           Y8_to_Y8(scan0,stride,(byte*)(void*)y8data.Slice0.Pointer,y8data.Slice0.Stride,width,height);
        }
      }
    }


    /// <summary>
    /// Converts a pointer given as IntPtr and forwards to the byte* overload for 16-bit gray
    /// matrices.
    /// </summary>
    public unsafe static void Y8IndexedToMatrix(IntPtr scan0,int width,int height,int stride,MatrixY16 matrix,Color24[] palette)
    {
      Y8IndexedToMatrix((byte*) (void*) scan0,width,height,stride,matrix,palette);
    }
    // Low-level method
    public unsafe static void Y8IndexedToMatrix(byte* scan0,int width,int height,int stride,MatrixY16 matrix,Color24[] palette)
    {
      Verify.Argument.IsNotNull(matrix,"matrix");
      Verify.Argument.IsNotNull(palette,"palette");
      
      // Unlike the 8-bit overload, this one has no identity shortcut and always maps through a
      // 16-bit palette built from RGB24toY16.
      matrix.Resize(width,height);

      // map to Y16 palette
      ushort[] palette16=new ushort[palette.Length];      
      for (int i=0;i<palette.Length;i++) 
      {
        Color24 color=palette[i];
        palette16[i]=PixelColorUtils.RGB24toY16(color.R,color.G,color.B);         
      }
         
      // Both arrays are pinned for the whole loop so that raw pointers into them stay valid.
      // Output is written packed, width elements per row, as in the Y8 overload.
      fixed (ushort* dest=matrix.Data) 
      fixed (ushort* map=palette16) 
      {
        ushort* pElem=dest;
        for (byte* pLine=scan0, pEndOfImage=scan0+stride*height; pLine!=pEndOfImage; pLine+=stride)
        {
          byte* pEndOfLine=pLine+width;
          for (byte* p=pLine;p!=pEndOfLine;p++)
          {
            *(pElem++)=map[*p];               
          }
        }
      }
    }

    /// <summary>
    /// Converts a pointer given as IntPtr and forwards to the byte* overload for color matrices.
    /// </summary>
    public unsafe static void Y8IndexedToMatrix(IntPtr scan0,int width,int height,int stride,ColorMatrix matrix,Color24[] palette)
    {
      Y8IndexedToMatrix((byte*) (void*) scan0,width,height,stride,matrix,palette);
    }
    // Low-level method
    public unsafe static void Y8IndexedToMatrix(byte* scan0,int width,int height,int stride,ColorMatrix matrix,Color24[] palette)
    {
      Verify.Argument.IsNotNull(matrix,"matrix");
      Verify.Argument.IsNotNull(palette,"palette");      
      
      matrix.Resize(width,height);

      // copy palette
      Color24[] newPalette=new Color24[palette.Length];      
      // Copies the palette into a new array, which is then pinned and used as the lookup table;
      // the caller's array is only read.
      for (int i=0;i<palette.Length;i++) 
      {
        newPalette[i]=palette[i];       
      }
         
      // Each index byte picks its Color24 directly from the copied palette, and the output is
      // packed width elements per row.
      fixed (Color24* dest=matrix.Data) 
      fixed (Color24* map=newPalette) 
      {
        Color24* pElem=dest;
        for (byte* pLine=scan0, pEndOfImage=scan0+stride*height; pLine!=pEndOfImage; pLine+=stride)
        {
          byte* pEndOfLine=pLine+width;
          for (byte* p=pLine;p!=pEndOfLine;p++)
          {
            *(pElem++)=map[*p];               
          }
        }
      }
    }
    #endregion    
    #region Unsafe color converters    
    /// <summary>
    /// Converts between two images of the same pixel format.
    /// </summary>
    /// <remarks>Requires Y8-format images.</remarks>
    /// <param name="source">The source origin.</param>
    /// <param name="sourceStride">The source stride.</param>
    /// <param name="target">The target origin.</param>
    /// <param name="targetStride">The target stride.</param>
    /// <param name="width">The number of columns in each image.</param>
    /// <param name="height">The number of rows in each image.</param>
    unsafe public static void Y8_to_Y8(byte* source,int sourceStride,            
                               byte* target,int targetStride,
                               int width,int height)
    {      
      // Same fast path as the binary copy: with no padding on either side, one block copy of
      // width*height bytes replaces the per-row copies.
      if (sourceStride==width && targetStride==width) {        
        ImagingUtility.CopyMemory(source,target,width*height);
      } else {
        // Row-by-row fallback. Only width bytes are copied per row, so padding in the target keeps
        // whatever it held before.
        byte* pEndOfImage=source+sourceStride*height;        
        while (source!=pEndOfImage) 
        {          
          ImagingUtility.CopyMemory(source,target,width);          
          source+=sourceStride;
          target+=targetStride;
        }
      }
    }
    /// <summary>
    /// Unpacks 5-5-5 pixels (red in bits 10-14, green in bits 5-9, blue in bits 0-4). It weights
    /// them by 4915, 9667 and 1802, which sum to 16384 (2^14), so together they form a weighted
    /// average.
    /// </summary>
    unsafe public static void BGR555_to_Y8(byte* source,int sourceStride,                                           
                                  byte* target,int targetStride,
                                  int width,int height)
    {            
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {        
        byte* pLineSource=source;
        byte* pEndOfLine=source+(width<<1);
        byte* pLineTarget=target;
        
        while(pLineSource!=pEndOfLine)
        {          
          ushort tmp=*(ushort*)pLineSource;
          pLineSource+=2;          
          // Each channel is in the range 0 to 31. White gives 31*16384 = 507904, and shifting
          // right by 11 gives 248, so the brightest output here is 248, not 255.
          int r=(tmp & 0x7C00)>>10;
          int g=(tmp & 0x03E0)>>5;
          int b=(tmp & 0x001F);                    
          *(pLineTarget++)=(byte) ((r*4915+g*9667+b*1802)>>11);
        }
        
        source+=sourceStride;
        target+=targetStride;
      }
    }        
    /// <summary>
    /// Brings all three 5-6-5 channels to a 6-bit scale before weighting: red and blue are doubled
    /// (0 to 62), and green keeps its 6 bits (0 to 63).
    /// </summary>
    unsafe public static void BGR565_to_Y8(byte* source,int sourceStride,                                         
                                          byte* target,int targetStride,
                                          int width,int height)
    {            
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {        
        byte* pLineSource=source;
        byte* pEndOfLine=source+(width<<1);
        byte* pLineTarget=target;
        
        while(pLineSource!=pEndOfLine)
        {          
          ushort tmp=*(ushort*)pLineSource;
          pLineSource+=2;
          // Masking with 0xF800 and shifting by only 10 leaves red multiplied by 2. For white,
          // 62*4915 + 63*9667 + 62*1802 = 1025475, and shifting right by 12 gives 250.
          int r=(tmp & 0xF800)>>10;
          int g=(tmp & 0x07E0)>>5;
          int b=(tmp & 0x001F)<<1;                    
          *(pLineTarget++)=(byte) ((r*4915+g*9667+b*1802)>>12);          
        }
        
        source+=sourceStride;
        target+=targetStride;
      }       
    }
    /// <summary>
    /// Keeps the second byte of each two-byte sample. With little-endian storage that is the high
    /// byte, which reverses the &lt;&lt;8 in Y8_to_Y16.
    /// </summary>
    unsafe public static void Y16_to_Y8(byte* source,int sourceStride,
                               byte* target,int targetStride,
                               int width,int height)
    {
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {
        byte* pLineSource=source;
        byte* pEndOfLine=source+(width<<1);
        byte* pLineTarget=target;
        
        while(pLineSource!=pEndOfLine)
        {          
          *(pLineTarget++)=(pLineSource[1]);
          pLineSource+=2;
        }
        
        source+=sourceStride;
        target+=targetStride;
      }      
    }
    
    /// <summary>
    /// Converts 24-bit pixels stored blue, green, red. The main loop handles eight pixels per pass,
    /// and a second loop finishes the row one pixel at a time.
    /// </summary>
    unsafe public static void BGR24_to_Y8(byte* source,int sourceStride,                                         
                                        byte* target,int targetStride,
                                        int width,int height)
    {
      // Bound for starting an unrolled pass. Both loops compare with <, so whatever passes the
      // unrolled loop leaves undone, the tail loop finishes up to width*3 bytes.
      int endOfBound8 = (width>>3) * 3;
      int endOfLine   = width  * 3;
      
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {        
        byte* pLineSource = source;                
        byte* pEndOfBound8= source + endOfBound8;
        byte* pEndOfLine  = source + endOfLine;
        
        byte* pLineTarget=target;

        // Each pass reads 24 bytes and writes 8 outputs at fixed offsets, then moves the target
        // pointer on by 8.
        while(pLineSource<pEndOfBound8)
        {          
          *(pLineTarget  )=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=3;
          *(pLineTarget+1)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=3;          
          *(pLineTarget+2)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=3;
          *(pLineTarget+3)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=3;
          *(pLineTarget+4)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=3;
          *(pLineTarget+5)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=3;
          *(pLineTarget+6)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=3;
          *(pLineTarget+7)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=3;
          pLineTarget+=8;
        }

        // Finishes the pixels left after the unrolled passes.
        while(pLineSource<pEndOfLine)
        {          
          *(pLineTarget++)=PixelColorUtils.BGR24toY8(pLineSource);
          pLineSource+=3;
        }
        
        source+=sourceStride;
        target+=targetStride;
      }      
    }
    /// <summary>
    /// Same scheme as BGR24_to_Y8 with a 4-byte step. The fourth byte of each pixel is never read
    /// for the luminance.
    /// </summary>
    unsafe public static void BGRX32_to_Y8(byte* source,int sourceStride,                                           
                                         byte* target,int targetStride,
                                         int width,int height)
    {
      int endOfBound8 = (width>>3) * 4;
      int endOfLine   = width  * 4;
      
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {        
        byte* pLineSource=source;                
        byte* pEndOfBound8= source + endOfBound8;
        byte* pEndOfLine=source+endOfLine;
        byte* pLineTarget=target;
        
        while(pLineSource<pEndOfBound8)
        {          
          *(pLineTarget  )=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=4;
          *(pLineTarget+1)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=4;          
          *(pLineTarget+2)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=4;
          *(pLineTarget+3)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=4;
          *(pLineTarget+4)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=4;
          *(pLineTarget+5)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=4;
          *(pLineTarget+6)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=4;
          *(pLineTarget+7)=PixelColorUtils.RGB24toY8(pLineSource[2],pLineSource[1],pLineSource[0]);
          pLineSource+=4;
          pLineTarget+=8;
        }

        while(pLineSource<pEndOfLine)
        {          
          *(pLineTarget++)=PixelColorUtils.BGR24toY8(pLineSource);
          pLineSource+=4;
        }
        
        source+=sourceStride;
        target+=targetStride;
      }
    }
    
    /// <summary>
    /// IYU2 stores each pixel as three bytes, u, y, v, so the gray value is the middle byte.
    /// </summary>
    unsafe public static void IYU2_to_Y8(byte* source,int sourceStride,
                                   byte* target,int targetStride,
                                   int width,int height)
    {
      int srcLength=width*3;
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {
        byte* pLineSource=source;
        byte* pEndOfLine=source+srcLength;
        byte* pLineTarget=target;
        
        while(pLineSource!=pEndOfLine)
        {          
          // skip first byte of each px: u,y,v
          pLineSource++;          
          *(pLineTarget)=(*pLineSource);
          pLineSource+=2;
          pLineTarget++;
        }
        
        source+=sourceStride;
        target+=targetStride;
      }      
    }
    /// <summary>
    /// YUY2 packs two pixels into four bytes, y, u, y, v. Luma comes from bytes 0 and 2 of each
    /// group.
    /// </summary>
    unsafe public static void YUY2_to_Y8 (byte* source, int sourceStride,
                                          byte* target, int targetStride,
                                          int width,int height)
    {            
      // An odd width leaves one pixel outside the whole pairs. For example, width 5 gives bounded
      // 1 and srcLength 8: the loop makes two passes for four pixels, and the fifth comes after
      // the loop.
      int bounded=width%2;
      int srcLength=(width-bounded)<<1;
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {
        byte* pLineSource=source;
        byte* pEndOfLine=source+srcLength;
        byte* pLineTarget=target;

        while(pLineSource!=pEndOfLine)
        {          
          // skip chroma bytes: y,u,y,v
          *(pLineTarget  )=(*pLineSource);
          *(pLineTarget+1)=(pLineSource[2]);
          pLineTarget+=2;
          pLineSource+=4;          
        }                
        // The last odd pixel takes its luma from the first byte of the next group, where the loop
        // stopped.
        if (bounded!=0) *pLineTarget=*pLineSource;
        source+=sourceStride;
        target+=targetStride;
      }            
    }
    /// <summary>
    /// UYVY orders each pair as u, y, v, y, so luma sits at bytes 1 and 3, one byte later than in
    /// YUY2.
    /// </summary>
    unsafe public static void UYVY_to_Y8 (byte* source, int sourceStride,
                                          byte* target, int targetStride,
                                          int width,int height)
    {
      int bounded=width%2;
      int srcLength=(width-bounded)<<1;
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {
        byte* pLineSource=source;
        byte* pEndOfLine=source+srcLength;
        byte* pLineTarget=target;
        
        while(pLineSource!=pEndOfLine)
        {          
          // skip chroma bytes: u,y,v,y
          pLineSource++;
          *(pLineTarget++)=(*pLineSource++);
          pLineSource++;
          *(pLineTarget++)=(*pLineSource++);
        }        
        // For an odd width, the source pointer is moved past the u byte so that the extra pixel
        // takes the following y.
        if (bounded!=0) {pLineSource++; ;*pLineTarget=*pLineSource;}
        
        source+=sourceStride;
        target+=targetStride;
      }      
    }
    /// <summary>
    /// Y411 packs four pixels into six bytes, u, y, y, v, y, y, so luma sits at offsets 1, 2, 4 and
    /// 5 of each group.
    /// </summary>
    unsafe public static void Y411_to_Y8(byte* source, int sourceStride,
                                         byte* target, int targetStride,
                                         int width,int height)
    {              
      int bounded=width%4;
      // Only whole groups of four are walked in the loop. For example, width 10 gives bounded 2
      // and srcLength 2*6 = 12, so the loop does 8 pixels and the branch below takes pixels 9 and
      // 10 from bytes 13 and 14.
      int srcLength=(((width-bounded)>>2)*6);
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {        
        byte* pLineSource=source;
        byte* pEndOfLine=source+srcLength;
        byte* pLineTarget=target;
        
        while(pLineSource!=pEndOfLine)
        {          
          pLineSource++;
          *(pLineTarget)=(*pLineSource);
          pLineSource++;
          pLineTarget++;
          *(pLineTarget)=pLineSource[0];
          pLineSource++;
          pLineTarget++;
          
          // skip chroma byte: u,y,y,v,y,y
          pLineSource++;
          *(pLineTarget)=(*pLineSource);
          pLineSource++;
          pLineTarget++;
          *(pLineTarget)=pLineSource[0];
          pLineSource++;
          pLineTarget++;
        }
        // A partial group takes only its luma: offset 1 for one pixel, offsets 1 and 2 for two,
        // and 1, 2 and 4 for three, skipping the v byte at offset 3.
        if (bounded==1) 
        {
          pLineSource++;
          *(pLineTarget)=*pLineSource;
        }
        else if (bounded==2)
        {
          pLineSource++;   
          *(pLineTarget)=*pLineSource;
          pLineSource++;
          pLineTarget++;
          *(pLineTarget)=pLineSource[0];
        } else if (bounded==3) 
        {
          pLineSource++;   
          *(pLineTarget)=*pLineSource;
          pLineSource++;
          pLineTarget++;
          *(pLineTarget)=pLineSource[0];
          pLineSource+=2;
          pLineTarget++;
          *(pLineTarget)=pLineSource[0];  
        }
        
        source+=sourceStride;
        target+=targetStride;
      }      
    }
    /// <summary>
    /// Widens each 8-bit sample by shifting it into the high byte, so 255 becomes 65280 (0xFF00).
    /// The low byte stays zero.
    /// </summary>
    unsafe public static void Y8_to_Y16(byte* source,int sourceStride,
                                byte* target,int targetStride,
                                int width,int height)
    {
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {
        byte* pLineSource=source;
        byte* pEndOfLine=source+width;
        ushort* pLineTarget=(ushort*)target;
        
        // The target row is read as ushort, so each pass advances the target by two bytes while
        // the source advances by one.
        while(pLineSource!=pEndOfLine)
        {                    
          *(pLineTarget)=(ushort) ((*pLineSource)<<8);
          pLineSource++;
          pLineTarget++;          
        }
        
        source+=sourceStride;
        target+=targetStride;
      }
    }
    /// <summary>
    /// Plain copy of two bytes per pixel, with the same whole-block fast path when neither image
    /// has row padding.
    /// </summary>
    unsafe public static void Y16_to_Y16(byte* source,int sourceStride,                                           
                                          byte* target,int targetStride,
                                          int width,int height)
    {      
      int length=width<<1;
      if (sourceStride==length && targetStride==length) {        
        ImagingUtility.CopyMemory(source,target,length*height);
      } else {
        byte* pEndOfImage=source+sourceStride*height;
        while (source!=pEndOfImage) 
        {
          ImagingUtility.CopyMemory(source,target,length);
          source+=sourceStride;
          target+=targetStride;
        }
      }
    }

    /// <summary>
    /// Same weights as BGR555_to_Y8, but shifted by 3 instead of 11 to give a 16-bit result. White
    /// becomes 507904 &gt;&gt; 3 = 63488.
    /// </summary>
    unsafe public static void BGR555_to_Y16(byte* source,int sourceStride,                                           
                                           byte* target,int targetStride,
                                           int width,int height)
    {            
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {        
        byte* pLineSource=source;
        byte* pEndOfLine=source+(width<<1);
        ushort* pLineTarget=(ushort*)target;
        
        while(pLineSource!=pEndOfLine)
        {          
          ushort tmp=*(ushort*)pLineSource;
          pLineSource+=2;          
          int r=(tmp & 0x7C00)>>10;
          int g=(tmp & 0x03E0)>>5;
          int b=(tmp & 0x001F);                    
          *(pLineTarget++)=(ushort) ((r*4915+g*9667+b*1802)>>3);
        }
        
        source+=sourceStride;
        target+=targetStride;
      }
    }        
    /// <summary>
    /// Same 6-bit channel scaling as BGR565_to_Y8, shifted by 4. White becomes 1025475 &gt;&gt; 4 =
    /// 64092.
    /// </summary>
    unsafe public static void BGR565_to_Y16(byte* source,int sourceStride,                                           
                                           byte* target,int targetStride,
                                           int width,int height)
    {            
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {        
        byte* pLineSource=source;
        byte* pEndOfLine=source+(width<<1);
        ushort* pLineTarget=(ushort*)target;
        
        while(pLineSource!=pEndOfLine)
        {          
          ushort tmp=*(ushort*)pLineSource;
          pLineSource+=2;          
          int r=(tmp & 0xF800)>>10;
          int g=(tmp & 0x07E0)>>5;
          int b=(tmp & 0x001F)<<1;                    
          *(pLineTarget++)=(ushort) ((r*4915+g*9667+b*1802)>>4);
        }
        
        source+=sourceStride;
        target+=targetStride;
      }       
    }
    /// <summary>
    /// The weights sum to 2^14, so 8-bit channels reach at most 255*16384. Shifting by 6 turns
    /// white into 65280, the same value Y8_to_Y16 gives for 255.
    /// </summary>
    unsafe public static void BGR24_to_Y16(byte* source,int sourceStride,
                                          byte* target,int targetStride,
                                          int width,int height)
    {
      byte* pEndOfImage=source+sourceStride*height;
      while (source!=pEndOfImage) 
      {        
        byte* pLineSource=source;
        byte* pEndOfLine=source+width*3;
        ushort* pLineTarget=(ushort*)target;

        while(pLineSource!=pEndOfLine)
        {          
          byte b=pLineSource[0];
          byte g=pLineSource[1];  
          byte r=pLineSource[2];
          pLineSource+=3;
          *(pLineTarget)=(ushort) ((r*4915+g*9667+b*1802)>>6);
          pLineTarget++;          
        }        
        source+=sourceStride;
        target+=targetStride;
      }
    }
    #endregion    
  }

}
