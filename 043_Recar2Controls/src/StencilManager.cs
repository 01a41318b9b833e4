/*
 * Keeps a process-wide registry of plate stencils and picks one for a plate string, an id or a
 * type. The static constructor gives each stencil group's Register method a builder that writes
 * into the same list and dictionary, so all groups are registered before any public member runs.
 * Each entry is a Lazy, so a stencil is only constructed when a lookup or menu build reads its
 * Value. List order decides which stencil wins when several accept the same plate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor;
using Recar2.Controls.Stencils;


namespace Recar2.Controls
  {
  public static class StencilManager
    {
    /// <summary>
    /// Registration order is lookup priority: plate and type lookups walk this list front to back
    /// and stop at the first hit.
    /// </summary>
    private static readonly List<Lazy<IPlateControlStencil>> _stencils = new List<Lazy<IPlateControlStencil>>();
    /// <summary>
    /// Maps each id to the same Lazy stored in the list, so several ids can share one stencil and
    /// id and plate lookups return the same object.
    /// </summary>
    private static readonly Dictionary<string, Lazy<IPlateControlStencil>> _stencilsId = new Dictionary<string, Lazy<IPlateControlStencil>>();
    private static readonly ILog Log = LogManager.GetCurrentClassLog();

    /// <summary>
    /// Reordering these calls changes which stencil ResolveStencil returns for a plate that more
    /// than one group accepts.
    /// </summary>
    static StencilManager()
      {
      var stencilsRepositoryBuilder = new StencilsRepositoryBuilderImpl(_stencils, _stencilsId);
      AbhStencils.Register(stencilsRepositoryBuilder);
      AeStencils.Register(stencilsRepositoryBuilder);
      AmStencils.Register(stencilsRepositoryBuilder);
      AzStencils.Register(stencilsRepositoryBuilder);
      BeStencils.Register(stencilsRepositoryBuilder);
      BgStencils.Register(stencilsRepositoryBuilder);
      ByStencils.Register(stencilsRepositoryBuilder);
      CzStencils.Register(stencilsRepositoryBuilder);
      DeStencils.Register(stencilsRepositoryBuilder);
      DnrStencils.Register(stencilsRepositoryBuilder);
      EsStencils.Register(stencilsRepositoryBuilder);
      EstStencils.Register(stencilsRepositoryBuilder);
      FiStencils.Register(stencilsRepositoryBuilder);
      FrStencils.Register(stencilsRepositoryBuilder);
      GbStencils.Register(stencilsRepositoryBuilder);
      GeStencils.Register(stencilsRepositoryBuilder);
      GrStencils.Register(stencilsRepositoryBuilder);
      HkStencils.Register(stencilsRepositoryBuilder);
      HuStencils.Register(stencilsRepositoryBuilder);
      IsrStencils.Register(stencilsRepositoryBuilder);
      ItStencils.Register(stencilsRepositoryBuilder);
      KgStencils.Register(stencilsRepositoryBuilder);
      KrStencils.Register(stencilsRepositoryBuilder);
      KwStencils.Register(stencilsRepositoryBuilder);
      KzStencils.Register(stencilsRepositoryBuilder);
      LtStencils.Register(stencilsRepositoryBuilder);
      LuStencils.Register(stencilsRepositoryBuilder);
      LvStencils.Register(stencilsRepositoryBuilder);
      MdStencils.Register(stencilsRepositoryBuilder);
      MeStencils.Register(stencilsRepositoryBuilder);
      MngStencils.Register(stencilsRepositoryBuilder);
      NlStencils.Register(stencilsRepositoryBuilder);
      PlStencils.Register(stencilsRepositoryBuilder);
      PtStencils.Register(stencilsRepositoryBuilder);
      QaStencils.Register(stencilsRepositoryBuilder);
      RoStencils.Register(stencilsRepositoryBuilder);
      RsoStencils.Register(stencilsRepositoryBuilder);
      RusStencils.Register(stencilsRepositoryBuilder);
      SeStencils.Register(stencilsRepositoryBuilder);
      TjStencils.Register(stencilsRepositoryBuilder);
      TrStencils.Register(stencilsRepositoryBuilder);
      UaStencils.Register(stencilsRepositoryBuilder);
      UsStencils.Register(stencilsRepositoryBuilder);
      UzStencils.Register(stencilsRepositoryBuilder);
      VnStencils.Register(stencilsRepositoryBuilder);
      IeStencils.Register(stencilsRepositoryBuilder);
      TmStencils.Register(stencilsRepositoryBuilder);
      UgStencils.Register(stencilsRepositoryBuilder);
      ChStencils.Register(stencilsRepositoryBuilder);
      KsStencils.Register(stencilsRepositoryBuilder);
      NlUserStencils.Register(stencilsRepositoryBuilder);
      MarStencils.Register(stencilsRepositoryBuilder);
      OsStencils.Register(stencilsRepositoryBuilder);
      ThStencils.Register(stencilsRepositoryBuilder);
      EUStencils.Register(stencilsRepositoryBuilder);
      CISStencils.Register(stencilsRepositoryBuilder);
      }

    /// <summary>
    /// Returns the first stencil whose Validate accepts the plate, or null; every stencil up to the
    /// match gets constructed.
    /// </summary>
    [CanBeNull]
    public static IPlateControlStencil ResolveStencil(string plate) { return _stencils.FirstOrDefault(s => s.Value.Validate(plate))?.Value; }

    /// <summary>
    /// When nothing validates, falls back to a TDefault stencil. result is overwritten on each
    /// TDefault seen and the loop returns on a match, so the fallback is the last TDefault in the
    /// list: for [A:TDefault, B, C:TDefault] with no match it returns C. Returns null if there is
    /// no TDefault.
    /// </summary>
    public static IPlateControlStencil ResolveStencil<TDefault>(string plate) where TDefault : IPlateControlStencil
      {
      IPlateControlStencil result = null;
      foreach (Lazy<IPlateControlStencil> lazyStencil in _stencils)
        {
        if (lazyStencil.Value.Validate(plate))
          return lazyStencil.Value;

        if (lazyStencil.Value is TDefault)
          result = lazyStencil.Value;
        }

      return result;
      }

    /// <summary>
    /// Tries the id as given, then the id derived by GetCalculatedStencil; returns null if both
    /// lookups miss.
    /// </summary>
    [CanBeNull]
    public static IPlateControlStencil ResolveStencilById([NotNull] string stencilId)
      {
      if (stencilId == null)
        return null;

      IPlateControlStencil stencil = GetStencil(stencilId);
      return stencil ?? GetStencil(GetCalculatedStencil(stencilId));
      }

    [CanBeNull]
    private static IPlateControlStencil GetStencil(string stencilId) { return _stencilsId.TryGetValue(stencilId, out var plateControlStencil) ? plateControlStencil.Value : null; }

    /// <summary>
    /// Derives a fallback id from an underscore-separated id by keeping the first two segments and
    /// replacing the rest with a marker built from segment lengths. Any other prefix or segment
    /// count gives an empty string, which the caller still looks up.
    /// </summary>
    [NotNull]
    private static string GetCalculatedStencil(string stencilId)
      {
      string[] stencilIdSegments = stencilId.Split('_');
      // Split always yields at least one element, so index 0 exists even for an id without
      // underscores.
      if (stencilIdSegments[0] != "LPR")
        return string.Empty;

      switch (stencilIdSegments.Length)
        {
        // LPR_X_AB123 becomes LPR_X_1L5, where 5 is the length of AB123.
        case 3:
          return $"{stencilIdSegments[0]}_{stencilIdSegments[1]}_1L{stencilIdSegments[2].Length}";
        case 4:
          return $"{stencilIdSegments[0]}_{stencilIdSegments[1]}_2L{stencilIdSegments[2].Length}{stencilIdSegments[3].Length}";
        // The third segment is dropped: LPR_X_Q_AB_123 gives LPR_X_2L23, the same as the
        // four-segment LPR_X_AB_123.
        case 5:
          return $"{stencilIdSegments[0]}_{stencilIdSegments[1]}_2L{stencilIdSegments[3].Length}{stencilIdSegments[4].Length}";
        default:
          return string.Empty;
        }
      }

    /// <summary>
    /// Returns the first stencil that is a T, including subclasses, or null, constructing stencils
    /// in order until it finds one.
    /// </summary>
    public static IPlateControlStencil GetStencil<T>() where T : IPlateControlStencil
      {
      foreach (Lazy<IPlateControlStencil> lazyStencil in _stencils)
        {
        if (lazyStencil.Value is T)
          return lazyStencil.Value;
        }

      return null;
      }

    /// <summary>
    /// The Lazy joins the list before any id is checked, so it stays resolvable by plate even if an
    /// id clashes. At the first id already present it logs an error and returns. Earlier ids in the
    /// array stay mapped, later ones are never added, and the existing mapping is kept.
    /// </summary>
    public static void RegisterStencil([NotNull] Func<IPlateControlStencil> stencil, [NotNull] string[] stencilsId)
      {
      Verify.Argument.IsNotNull(stencil, nameof(stencil));
      Verify.Argument.IsNotNull(stencilsId, nameof(stencilsId));
      Lazy<IPlateControlStencil> lazyStencil = new Lazy<IPlateControlStencil>(stencil, false);
      _stencils.Add(lazyStencil);

      foreach (string id in stencilsId)
        {
        if (_stencilsId.ContainsKey(id))
          {
          Log.Error($"{nameof(StencilManager)}.{nameof(RegisterStencil)} Идентификатор шаблона {id} уже зарегистрирован {nameof(stencilsId)}.");
          return;
          }

        _stencilsId.Add(id, lazyStencil);
        }
      }

    /// <summary>
    /// T is created once, when the Lazy is first read.
    /// </summary>
    public static void RegisterStencil<T>(params string[] stencilId) where T : IPlateControlStencil, new() { RegisterStencil(() => new T(), stencilId); }
    /// <summary>
    /// Adds one image-only item per stencil, in list order, each showing that stencil's sample
    /// plate drawn into a 152x32 bitmap. This constructs every stencil.
    /// </summary>
    public static ContextMenuStrip BuildStencilSelectionMenu()
      {
      ContextMenuStrip contextMenu = new ContextMenuStrip();
      Size maxSize = Size.Empty;
      foreach (Lazy<IPlateControlStencil> lazyStencil in _stencils)
        {
        IPlateControlStencil stencil = lazyStencil.Value;

        Bitmap bitmap = new Bitmap(152, 32);
        using (Graphics graphics = Graphics.FromImage(bitmap))
          {
          graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
          stencil.Draw(graphics, new Rectangle(0, 0, 152, 32), stencil.SamplePlate);
          }

        ToolStripMenuItem tsi = new ToolStripMenuItem(stencil.SamplePlate);
        tsi.Image = bitmap;
        tsi.AutoSize = false;
        tsi.ImageScaling = ToolStripItemImageScaling.None;
        tsi.DisplayStyle = ToolStripItemDisplayStyle.Image;
        // Item size is the bitmap plus the item's padding, plus 1 px of width and 5 px of height.
        // With 2 px padding on each side that is 152+4+1=157 by 32+4+5=41.
        Size tsiPaddingSize = new Size(tsi.Padding.Left + tsi.Padding.Right, tsi.Padding.Top + tsi.Padding.Bottom);
        Size tsiSize = new Size(152 + tsiPaddingSize.Width + 1, 32 + tsiPaddingSize.Height + 5);
        // maxSize ends as the last item's size. Every item is sized by the same formula, so it
        // stands for each row as long as item padding is equal.
        tsi.Size = maxSize = tsiSize;
        contextMenu.Items.Add(tsi);
        }

      // With AutoSize off the computed ClientSize is kept. Height is row height times stencil
      // count plus vertical padding, so 3 rows of 41 give 123 plus padding. Width adds only the
      // right padding. With no stencils only the padding remains.
      contextMenu.AutoSize = false;
      Padding padding = contextMenu.Padding;
      contextMenu.ClientSize = new Size(
          (maxSize.Width) + padding.Right,
          (maxSize.Height * _stencils.Count) + padding.Vertical);
      return contextMenu;
      }

        /// <summary>
        /// Same layout as the parameterless overload, but each stencil draws the given plate
        /// instead of its sample. The item text is still SamplePlate.
        /// </summary>
        public static ContextMenuStrip BuildStencilSelectionMenu(string plate) {
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            Size maxSize = Size.Empty;
            foreach (Lazy<IPlateControlStencil> lazyStencil in _stencils) {
                IPlateControlStencil stencil = lazyStencil.Value;

                Bitmap bitmap = new Bitmap(152, 32);
                using (Graphics graphics = Graphics.FromImage(bitmap)) {
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    stencil.Draw(graphics, new Rectangle(0, 0, 152, 32), plate);
                }

                ToolStripMenuItem tsi = new ToolStripMenuItem(stencil.SamplePlate);
                tsi.Image = bitmap;
                tsi.AutoSize = false;
                tsi.ImageScaling = ToolStripItemImageScaling.None;
                tsi.DisplayStyle = ToolStripItemDisplayStyle.Image;
                Size tsiPaddingSize = new Size(tsi.Padding.Left + tsi.Padding.Right, tsi.Padding.Top + tsi.Padding.Bottom);
                Size tsiSize = new Size(152 + tsiPaddingSize.Width + 1, 32 + tsiPaddingSize.Height + 5);
                tsi.Size = maxSize = tsiSize;
                contextMenu.Items.Add(tsi);
            }

            contextMenu.AutoSize = false;
            Padding padding = contextMenu.Padding;
            contextMenu.ClientSize = new Size(
                    (maxSize.Width) + padding.Right,
                    (maxSize.Height * _stencils.Count) + padding.Vertical);
            return contextMenu;
        }

    /// <summary>
    /// Holds references to the manager's own list and dictionary, so what the groups register is
    /// exactly what the manager's lookups see.
    /// </summary>
    private sealed class StencilsRepositoryBuilderImpl : IStencilsRepositoryBuilder
      {
      private readonly List<Lazy<IPlateControlStencil>> _stencils;
      private readonly Dictionary<string, Lazy<IPlateControlStencil>> _stencilsId;

      public StencilsRepositoryBuilderImpl(List<Lazy<IPlateControlStencil>> stencils, Dictionary<string, Lazy<IPlateControlStencil>> stencilsId)
        {
        _stencils = stencils;
        _stencilsId = stencilsId;
        }

      /// <summary>
      /// Same duplicate-id handling as the public RegisterStencil: the stencil is listed first, and
      /// the first clashing id logs an error and ends id mapping for this call.
      /// </summary>
      public void RegisterStencil(Func<IPlateControlStencil> stencil, params string[] stencilsId)
        {
        Verify.Argument.IsNotNull(stencil, nameof(stencil));
        Verify.Argument.IsNotNull(stencilsId, nameof(stencilsId));
        Lazy<IPlateControlStencil> lazyStencil = new Lazy<IPlateControlStencil>(stencil, false);
        _stencils.Add(lazyStencil);

        foreach (string id in stencilsId)
          {
          if (_stencilsId.ContainsKey(id))
            {
            Log.Error($"{nameof(StencilManager)}.{nameof(RegisterStencil)} Идентификатор шаблона {id} уже зарегистрирован {nameof(stencilsId)}.");
            return;
            }

          _stencilsId.Add(id, lazyStencil);
          }
        }
      }
    }
  }
