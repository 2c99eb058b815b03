using System;

namespace SASEBO_waveform_acquisition
{
    /// <summary>
    /// A failure of the board, its link or the scope, with a message for the user.
    /// </summary>
    public class SASEBOException : Exception
    {
        public SASEBOException(string message) : base(message) { }
    }
}
