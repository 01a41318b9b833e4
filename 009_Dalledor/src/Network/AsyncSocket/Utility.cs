/*
 * Back-off for busy-wait loops: on one core it always sleeps 5 ms. Otherwise it spins and sleeps
 * on every ProcessorCount*50th call, which is every 200th call with four cores.
 */
using System;
using System.Threading;

namespace Dalledor.Network.AsyncSocket
{
    internal static class Utility
    {
        public static void LoopSleep(ref Int32 loopIndex)
        {
            if (Environment.ProcessorCount == 1 || ++loopIndex%(Environment.ProcessorCount*50) == 0)
                Thread.Sleep(5);
            else
                Thread.SpinWait(20);
        }
    }
}
