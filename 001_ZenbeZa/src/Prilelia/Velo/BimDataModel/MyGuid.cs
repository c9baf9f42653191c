/*
 * Wraps a string identifier and compares, hashes and prints by that string alone. When a
 * constructed string parses as an unsigned integer, a shared static maximum is raised to it, so
 * NewGuid continues after the largest numeric identifier seen. The constructor and NewGuid take
 * the same lock, so updates to that maximum from different threads don't interleave.
 */
using System.Collections.Generic;

namespace Prilelia.Velo.BimDataModel
{
    public struct MyGuid
    {
        private static object locker = new object();
        private static uint MaxNumber = 0;
        public static void Init()
        {
        }

        public static Dictionary<string, int> MapStringToInt;
        public MyGuid(string g)
        {
            lock(locker)
            {
                id = g;
                uint value;
                // Non-numeric strings leave the maximum untouched; "12" arriving after "7" raises
                // it to 12, and a later "9" leaves it at 12.
                if (uint.TryParse(g, out value))
                {
                    if (MaxNumber < value) MaxNumber = value;
                }
            }
        }

        public static bool operator != (MyGuid a, MyGuid b)
        {
            return a.id != b.id;
        }

        public static bool operator == (MyGuid a, MyGuid b)
        {
            return a.id == b.id;
        }

        public bool Equals(MyGuid g)
        {
            return this.id == g.id;
        }

        public override bool Equals(object o)
        {
            if (!(o is MyGuid)) return false;
            return ((MyGuid)o).id == this.id;
        }

        public override int GetHashCode()
        {
            return this.id.GetHashCode();
        }

        /// <summary>
        /// Increments the current maximum and returns it, so after loading "7" the next call
        /// yields "8".
        /// </summary>
        public static MyGuid NewGuid()
        {
            lock(locker)
            {
                MyGuid g = new MyGuid();
                MaxNumber++;
                g.id = MaxNumber.ToString();
                return g;
            }           
        }

        public override string ToString()
        {
            return id;
        }

        private string id;

    }
}
