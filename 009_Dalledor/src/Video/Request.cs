/*
 * Empty serializable request type with no members.
 */
using System;

namespace Dalledor.Video
{
    [Serializable]
    public class Request
    {
    }
}
