namespace Brironix.LumberTrack.Common.UI.Utils
{
    /// <summary>
    /// This class is for handling lastest Tallies
    /// </summary>
    public class AppDefaults
    {
        private string m_prdTagNumber = "";
        /// <summary>
        /// Gets or sets the last prd tag number.
        /// </summary>
        /// <value>The last prd tag number.</value>
        public string lastPrdTagNumber
        {
            get { return m_prdTagNumber; }
            set { m_prdTagNumber = value; }
        }


        private string m_prdNumber = "";
        /// <summary>
        /// Gets or sets the last PRD number.
        /// </summary>
        /// <value>The last PRD number.</value>
        public string lastPrdNumber
        {
            get { return m_prdNumber; }
            set { m_prdNumber = value; }
        }

        private string m_rcvTagNumber = "";
        /// <summary>
        /// Gets or sets the last RCV Tag number.
        /// </summary>
        /// <value>The RCV Tag number.</value>
        public string lastRcvTagNumber
        {
            get { return m_rcvTagNumber; }
            set { m_rcvTagNumber = value; }
        }

        private string m_rcvNumber = "";
        /// <summary>
        /// Gets or sets the last RCV number.
        /// </summary>
        /// <value>The RCV number.</value>
        public string lastRcvNumber
        {
            get { return m_rcvNumber; }
            set { m_rcvNumber = value; }
        }

        /// <summary>
        /// Gets or sets the PRD tally.
        /// </summary>
        /// <value>The PRD tally.</value>
        public object PrdDefaults { get; set; }

        /// <summary>
        /// Gets or sets the RCV tally.
        /// </summary>
        /// <value>The RCV tally.</value>
        public object RcvDefaults { get; set; }
    }
}
