/*
 * FIFO shared across threads whose Dequeue blocks until an element exists, all locking on the
 * inner queue.
 */
using System.Collections.Generic;

namespace SASEBO_waveform_acquisition.Util
{
    class BlockingQueue<T>
    {
        private Queue<T> queue = new Queue<T>();

        public int Count
        {
            get
            {
                return queue.Count;
            }
        }

        public void Enqueue(T element)
        {
            lock(queue)
            {
                queue.Enqueue(element);
                // Wakes every waiting Dequeue; each rechecks the count.
                System.Threading.Monitor.PulseAll(queue);
            }
        }

        public T Dequeue()
        {
            T element;
            lock (queue)
            {
                // Loop rather than if: a woken thread may find another took the element.
                while(queue.Count == 0)
                {
                    System.Threading.Monitor.Wait(queue);
                }
                element = queue.Dequeue();
            }
            return element;
        }
    }
}
