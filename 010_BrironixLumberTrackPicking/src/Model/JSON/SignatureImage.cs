/*
 * Holds a signature image as raw bytes keyed by doctype and dockey, whereas RootSignaturePostData
 * carries the image as a string.
 */
namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class SignatureImage
    {
        private string DocType;
        private string Dockey;

        public string doctype
        {
            get { return DocType; }
            set { DocType = value; }
        }

        public string dockey
        {
            get { return Dockey; }
            set { Dockey = value; }
        }

        public byte[] image { get; set; }
    }
}
