namespace SASEBO_waveform_acquisition.Oscilloscope
{
    /// <summary>
    /// Common face of every scope: init configures it, activate and acquire drive a capture, and
    /// collect returns the samples.
    /// </summary>
    public abstract class Oscilloscope : IOscilloscope
    {
        public statusChanged notice; 

        protected Oscilloscope(){}

        public abstract string Id { get; }
        public abstract int YMin { get; protected set; }
        public abstract int YMax { get; protected set; }
        public abstract bool Inverse { get; protected set; }
        public abstract void init();
        public abstract void activate();
        public abstract void acquire();
        public abstract float[] collect();
        public abstract void close();
    }
}
