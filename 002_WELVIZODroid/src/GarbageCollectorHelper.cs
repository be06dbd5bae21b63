/*
 * Counts bytes reported as freed and forces a garbage collection once the running total reaches a
 * threshold, through a single shared instance. Every method locks on that instance, so counters
 * updated from several threads stay consistent.
 */
using System;
namespace WELVIZO.Droid
{
    public class GarbageCollectorHelper
    {
        static GarbageCollectorHelper _instance = new GarbageCollectorHelper();
        long currentBytesPressure;

        /// <summary>
        /// 35 × 1024 × 1024 = 36,700,160 bytes.
        /// </summary>
        const long BytesPressureRequiredToCollect = 1024 * 1024 * 35;

        GarbageCollectorHelper()
        {
        }

        public static GarbageCollectorHelper Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// RequestCollect takes the same lock again, which the reentrant monitor allows. Example:
        /// adding 20 MiB leaves the total at 20 MiB; adding another 20 MiB brings it to 40 MiB,
        /// which is at least 35 MiB, so a collection runs and the total resets to 0.
        /// </summary>
        public void AddPressure(long bytesPressure) {
            lock (this)
            {
                currentBytesPressure += bytesPressure;
                RequestCollect();
            }
        }

        public void RequestCollect() {
            lock (this)
            {
                if (currentBytesPressure >= BytesPressureRequiredToCollect)
                {
                    GC.Collect();
                    currentBytesPressure = 0;
                }
            }
        }

        public void ForceCollect() {
            lock (this)
            {
                currentBytesPressure = 0;
                GC.Collect();
            }
        }
    }
}
