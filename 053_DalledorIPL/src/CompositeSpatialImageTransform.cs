/*
 * Chains several spatial transforms into one, with Prepare passing the same context to each step
 * in order.
 */
using System.Collections.Generic;

namespace Dalledor.IPL;

public class CompositeSpatialImageTransform : ISpatialImageTransform
{
    /// <summary>
    /// Null steps are dropped; a null input or no remaining steps gives null, and a single step is
    /// returned as is, without a wrapper.
    /// </summary>
    public static ISpatialImageTransform? Create(IEnumerable<ISpatialImageTransform?>? steps)
    {
        if(steps == null)
        {
            return null;
        }


        // The list is created only on the first non-null step, so an all-null sequence allocates
        // nothing.
        List<ISpatialImageTransform>? list = null;


        foreach(var step in steps)
        {
            if(step != null)
            {
                if(list == null)
                {
                    list = new List<ISpatialImageTransform>();
                }


                list.Add(step);
            }
        }


        if(list == null)
        {
            return null;
        }


        if(list.Count == 1)
        {
            return list[0];
        }


        return new CompositeSpatialImageTransform(list.ToArray());
    }


    private CompositeSpatialImageTransform(ISpatialImageTransform[] steps)
    {
        Steps = steps;
    }


    private ISpatialImageTransform[] Steps { get; }


    public void Prepare(SpatialTransformContext context)
    {
        Verify.Argument.IsNotNull(context);

        foreach(var step in Steps)
        {
            step.Prepare(context);
        }
    }
}
