using System.Threading;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Placing
{
    public class DripperPlacingArgs
    {
        public Dripper AvailableDripper { get; set; }
        
        /// <summary>
        /// After how much attempts to update client about the progress. 
        /// Client will be notified every 10 attempts
        /// </summary>
        public int UpdatePeriod { get; set; }
        public CancellationToken CancellationToken { get; set; }

        public DripperPlacingArgs()
        {
            UpdatePeriod = 10;
        }

        /// <summary>
        /// The outer check is redundant; ThrowIfCancellationRequested throws
        /// OperationCanceledException only when cancellation is requested.
        /// </summary>
        public void CheckCancellation()
        {
            if(this.CancellationToken.IsCancellationRequested)
            {
                this.CancellationToken.ThrowIfCancellationRequested();
            }
        }
    }
}
