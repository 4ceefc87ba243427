/*
 * Plain mutable record holding a target's coordinates, mode, step counters and flags.
 */
namespace selrinex{
    class Target{
        public int X;
        public int Y;
        public int Mode;
        public int Step;
        public int Rest;
        public int Start;
        public bool On;
        public bool Broke;
    }
}
