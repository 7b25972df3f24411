/*
 * Wraps the list of ResultUDFShipment rows held under RootShipment.UserDefinedFields.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Brironix.LumberTrack.Picking.Model.JSON
{
    public class UserDefinedFieldsShipment
    {
        #region Model
        public List<ResultUDFShipment> resultUDFSuipment { get; set; }
        #endregion Model
    }
}
