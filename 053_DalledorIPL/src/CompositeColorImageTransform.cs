using System.Collections.Generic;
using Dalledor.Imaging;

namespace Dalledor.IPL;

/// <summary>
/// Ïðåîáðàçîâàíèå öâåòîâîãî èçîáðàæåíèÿ, ñîñòîÿùåå èç êîìïîíèðîâàííûõ ïðåîáðàçîâàíèé.
/// </summary>
public
    class
    CompositeColorImageTransform: IColorImageTransform
{
    /// <summary>
    /// Ñîçäàåò ñóììàðíîå ïðåîáðàçîâàíèå èç ïîñëåäîâàòåëüíîñòè ïðåîáðàçîâàíèé.
    /// </summary>
    public static
        IColorImageTransform
        Create(
            IEnumerable<IColorImageTransform> steps)
    {
        // A null sequence is treated like an empty one and gives null.
        if (steps is null) {
            return null;
        }

        // Ôèëüòðóåì ïðåîáðàçîâàíèÿ.
        List<IColorImageTransform>? nonNullSteps = null;
        // Null steps are dropped; order of the rest is kept.
        foreach (IColorImageTransform step in steps) {
            if (step != null) {
                nonNullSteps ??=
                    new List<IColorImageTransform>();

                nonNullSteps.Add(step);
            }
        }

        // Zero usable steps give null, one gives that step unwrapped, so a composite always holds
        // at least two steps.
        if (nonNullSteps is null ||
            nonNullSteps.Count == 0) {
            // Åñëè íåò íè îäíîãî ïðåîáðàçîâàíèÿ, òî âîçâðàùàåì null.
            return null;
        }
        else if (nonNullSteps.Count == 1) {
            // Åñëè åñòü îäíî ïðåîáðàçîâàíèå, òî âîçâðàùàåì åãî.
            return nonNullSteps[0];
        }
        else {
            // Åñëè åñòü íåñêîëüêî ïðåîáðàçîâàíèé, òî ñîçäàåì èõ ñóììàðíîå ïðåîáðàçîâàíèå.
            return new CompositeColorImageTransform(nonNullSteps.ToArray());
        }
    }

    private
        CompositeColorImageTransform(
            IColorImageTransform[] steps)
    {
        Steps = steps;
    }

    /// <summary>
    /// Èñïîëüçóåìûå ïðåîáðàçîâàíèÿ.
    /// </summary>
    private
        IColorImageTransform[]
        Steps { get; }

    /// <inheritdoc />
    public
        void
        Process(
            ImageData imageData)
    {
        Verify.Argument.IsNotNull(imageData, "imageData");

        // Steps run in place in array order, each seeing the previous step's result.
        for (int i = 0;  i < Steps.Length;  ++i) {
            Steps[i].Process(imageData);
        }
    }

    /// <inheritdoc />
    public
        void
        Process(
            ImageData input,
            ImageData output)
    {
        Verify.Argument.IsNotNull(input, "input");
        Verify.Argument.IsNotNull(output, "output");

        // Step one reads input and writes output; every later step then runs in place on output,
        // so input is read only once and never written.
        Steps[0].Process(input, output);
        for (int i = 1;  i < Steps.Length;  ++i) {
            Steps[i].Process(output);
        }
    }
}
