/*
 * Registers each KG plate format with the stencil repository builder: every call pairs a format
 * name with a factory lambda that builds a new stencil from a KgStencilParameters object.
 * Single-line formats use KgStencilImpl and two-line formats use TwoLinesKgStencilImpl. The
 * Segments list is the plate layout in order, each entry a run length and a position type, '9' for
 * a digit and 'X' for a letter. TwoLinesKgStencilImpl validates text, builds its sample pattern
 * and places glyphs from that list. Flag, region line and brush settings choose how the background
 * is drawn.
 */
using System.Collections.Generic;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
   /// <summary>
   /// In the registered names, '0' marks a digit position and 'a' a letter position, matching the
   /// segments: KG_N01_a0000a is 1 letter, 4 digits, 1 letter. Every name with an underscore
   /// between its digit and letter groups is registered with TwoLinesKgStencilImpl, the others with
   /// KgStencilImpl. Each two-line format uses one of the five sequences
   /// TwoLinesKgStencilImpl.GetCharPositions recognises: (4,9)(3,X), (4,9)(2,X), (4,9)(4,X),
   /// (2,9)(3,9)(2,X) and (2,9)(3,9)(3,X). A two-line format with any other sequence would get no
   /// positions for its digits and letters.
   /// </summary>
   internal static class KgStencils
   {
     //Метод регистрации стилей
      public static void Register(IStencilsRepositoryBuilder builder)
      {
         // The null check comes before any RegisterStencil call. Each lambda builds a new stencil
         // every time the builder invokes it, not at registration time, and that stencil's
         // constructor computes glyph positions and sample text. A KgStencilParameters property
         // left unset, such as FlagType for KG_N16, keeps whatever default that class gives it.
         Dalledor.Verify.Argument.IsNotNull(builder, nameof(builder));

         //KG_N01_a0000a
         builder.RegisterStencil(() => new KgStencilImpl(new KgStencilParameters
         {
            //flag
            FlagType = KgFlagType.IsKgSmallFlag,
            IsFlagPresent = true,

            Segments = new List<PlateSegment>
            {
               //PlateSegment(int Length, char Type)
               new PlateSegment(1, 'X'),
               new PlateSegment(4, '9'),
               new PlateSegment(1, 'X')
            }

         }), "KG_N01_a0000a"); 

         //KG_N02_a0000aa
         builder.RegisterStencil(() => new KgStencilImpl(new KgStencilParameters
         {
            //flag
            FlagType = KgFlagType.IsKgSmallFlag,
            IsFlagPresent = true,

            Segments = new List<PlateSegment>
            {
               //PlateSegment(int Length, char Type)
               new PlateSegment(1, 'X'),
               new PlateSegment(4, '9'),
               new PlateSegment(2, 'X')
            }

         }), "KG_N02_a0000aa");


         //KG_N03_0000_aaa
         builder.RegisterStencil(() => new TwoLinesKgStencilImpl(new KgStencilParameters
         {
            //flag
            FlagType = KgFlagType.IsKgBigFlag,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(4, '9'),
               new PlateSegment(3, 'X')
            }

         }), "KG_N03_0000_aaa");

         //KG_N04_0000_aa
         builder.RegisterStencil(() => new TwoLinesKgStencilImpl(new KgStencilParameters
         {
            //flag
            FlagType = KgFlagType.IsKgBigFlag,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(4, '9'),
               new PlateSegment(2, 'X')
            }

         }), "KG_N04_0000_aa");

         //KG_N05_0000aa
         builder.RegisterStencil(() => new KgStencilImpl(new KgStencilParameters
         {
            //flag
            FlagType = KgFlagType.IsKgSmallFlag,
            IsFlagPresent = true,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(4, '9'),
               new PlateSegment(2, 'X')
            }

         }), "KG_N05_0000aa");


         //KG_N06_000aa
         builder.RegisterStencil(() => new KgStencilImpl(new KgStencilParameters
         {
            //flag
            FlagType = KgFlagType.IsKgSmallFlag,
            IsFlagPresent = true,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(3, '9'),
               new PlateSegment(2, 'X')
            }

         }), "KG_N06_000aa");

         //KG_N09_00000aaa
         builder.RegisterStencil(() => new KgStencilImpl(new KgStencilParameters
         {
            IsRegionLine = true,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(2, '9'),
               new PlateSegment(3, '9'),
               new PlateSegment(3, 'X'),
            }

         }), "KG_N09_00000aaa");

         //KG_N10_00000aa
         builder.RegisterStencil(() => new KgStencilImpl(new KgStencilParameters
         {
            IsRegionLine = true,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(2, '9'),
               new PlateSegment(3, '9'),
               new PlateSegment(2, 'X')
            }

         }), "KG_N10_00000aa");

         //KG_N11_00000_aa
         builder.RegisterStencil(() => new TwoLinesKgStencilImpl(new KgStencilParameters
         {
            FlagType = KgFlagType.IsKgBigFlag,
            IsRegionLine = true,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(2, '9'),
               new PlateSegment(3, '9'),
               new PlateSegment(2, 'X')
            }

         }), "KG_N11_00000_aa");


         //KG_N12_00aa
         builder.RegisterStencil(() => new KgStencilImpl(new KgStencilParameters
         {
            FlagType = KgFlagType.IsKgBigFlag,
            LetterSize = KgStencilParameters.SmallSizeLetter,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(2, '9'),
               new PlateSegment(2, 'X')
            }

         }), "KG_N12_00aa");

         //KG_N13_000000a
         builder.RegisterStencil(() => new KgStencilImpl(new KgStencilParameters
         {

            BackgroundBrush = KgStencilParameters.YellowBackgroundBrush,
            IsRegionLine = true,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(2, '9'),
               new PlateSegment(4, '9'),
               new PlateSegment(1, 'X')
            }
         }), "KG_N13_000000a");


         //KG_N14_aaa000
         builder.RegisterStencil(() => new KgStencilImpl(new KgStencilParameters
         {
            //background
            BackgroundBrush = KgStencilParameters.BlueBackgroundBrush,
            ForegroundBrush = KgStencilParameters.WhiteForegroundBrush,
            BorderBrush = KgStencilParameters.WhiteBorderBrush,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(3, 'X'),
               new PlateSegment(3, '9')
            }

         }), "KG_N14_aaa000");

         //KG_N15_a00000
         builder.RegisterStencil(() => new KgStencilImpl(new KgStencilParameters
         {
            //background
            BackgroundBrush = KgStencilParameters.BlueBackgroundBrush,
            ForegroundBrush = KgStencilParameters.WhiteForegroundBrush,
            BorderBrush = KgStencilParameters.WhiteBorderBrush,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(1, 'X'),
               new PlateSegment(2, '9'),
               new PlateSegment(3, '9')
            }

         }), "KG_N15_a00000");


         //KG_N16_0000_aaaa
         builder.RegisterStencil(() => new TwoLinesKgStencilImpl(new KgStencilParameters
         {
            Segments = new List<PlateSegment>
            {
               new PlateSegment(4, '9'),
               new PlateSegment(4, 'X')
            }

         }), "KG_N16_0000_aaaa");


         //KG_N17_00000_aaa
         builder.RegisterStencil(() => new TwoLinesKgStencilImpl(new KgStencilParameters
         {
            IsRegionLine = true,
            FlagType = KgFlagType.IsKgBigFlag,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(2, '9'),
               new PlateSegment(3, '9'),
               new PlateSegment(3, 'X'),
            }

         }), "KG_N17_00000_aaa");


         //KG_N18_0000_aa
         builder.RegisterStencil(() => new TwoLinesKgStencilImpl(new KgStencilParameters
         {
            FlagType = KgFlagType.IsKgBigFlag,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(4, '9'),
               new PlateSegment(2, 'X')
            }

         }), "KG_N18_0000_aa");


         //KG_N19_aaaa0000
         builder.RegisterStencil(() => new KgStencilImpl(new KgStencilParameters
         {
            FlagType = KgFlagType.None,
            BackgroundBrush = KgStencilParameters.YellowBackgroundBrush,

            Segments = new List<PlateSegment> 
            {
               new PlateSegment(4, 'X'),
               new PlateSegment(4, '9')
            }

         }), "KG_N19_aaaa0000");


         //KG_N20_00000_aaa
         builder.RegisterStencil(() => new TwoLinesKgStencilImpl(new KgStencilParameters
         {
            IsRegionLine = true,
            FlagType = KgFlagType.IsKgBigFlag,

            Segments = new List<PlateSegment>
            {
               new PlateSegment(2, '9'),
               new PlateSegment(3, '9'),
               new PlateSegment(3, 'X'),
            }

         }), "KG_N20_00000_aaa");

      }
    }
}
