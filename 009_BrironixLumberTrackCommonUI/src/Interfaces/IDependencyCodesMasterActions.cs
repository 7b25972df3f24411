/*
 * Contract for the codes master store and related data. It covers validating and editing codes
 * master forms and looking up configuration values, sequences, combo values, locations, shifts,
 * truckers and price tables. It also reads the latest scale batches. Most lookups return Tasks,
 * while form edits and price table row edits are synchronous.
 */
using System.Collections.Generic;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Pages;
using System.Collections.ObjectModel;
using Brironix.LumberTrack.Common.UI.Controls;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IDependencyCodesMasterActions
    {
        /// <summary>
        /// Returns a string result for the form, taking the flyer layout as well.
        /// </summary>
        string Validate(CodesMasterForm codesMaster, HHFlyerLayout flyer);
        void AddBTPrinterAddress(string address);
        void Add(CodesMasterForm codesMaster);
        /// <summary>
        /// Update and Delete identify the entry by an index passed together with the form.
        /// </summary>
        void Update(CodesMasterForm codesMaster, int index);
        void Delete(CodesMasterForm codesMaster, int index);
        /// <summary>
        /// Takes the form as an untyped object plus the current header id, and returns the
        /// refreshed rows as objects.
        /// </summary>
        ObservableCollection<object> DataRefresh(object codesMaster, string currentHeaderId);

        ObservableCollection<string> LoadDefault(object codesMaster);
        Task<ObservableCollection<string>> LoadLocation();
        Task<ObservableCollection<string>> LoadSubLoc();
        Task<object> GetLabelsForProType(string proType);
        Task<ObservableCollection<string>> GetValuesForSequence(string prefix);
        Task<string> GetSequenceDef(string strCode);
        Task<string> GetValueFromCodesMaster(string strCode);
        string GetDefault(string str);
        Task<string> IsSendFileConfig();
        Task<ObservableCollection<string>> GetCboValues(string Prefix);
        Task<ObservableCollection<string>> GetCboSeqValues(string Prefix, string code);
        Task<ObservableCollection<SlpHdrValues>> GetUDFslpHdr();
        Task<ObservableCollection<LogHdrValues>> GetUDFlogHdr(string udfTable);
        Task<ObservableCollection<SlpHdrValues>> GetUDFslpSaleHdr(string SlpHdrSale);
        Task<ObservableCollection<LogHdrValues>> GetUDFlogSaleHdr(string udfSaleTable);
        Task<int> GetMaxID();
        Task<ObservableCollection<string>> GetPriceTableNames();
        Task<ObservableCollection<object>> GetInfoByPriceTableId(string tableId); 
        Task<ObservableCollection<string>> GetCboPriceTableValues(string Prefix);
        /// <summary>
        /// Returns an integer result for a price table row keyed by table, species, grade and MBF.
        /// </summary>
        Task<int> ValidateRowInPriceTable(string PriceTableId, string Species, string Grade, double MBF);
        /// <summary>
        /// Insert, update and delete of price table rows return bool directly rather than Tasks,
        /// unlike the lookups around them.
        /// </summary>
        bool InsertPriceTableValue(string PriceTableId, string Species, string Grade, double MBF, bool CanOv);
        /// <summary>
        /// Takes the new species, grade, MBF and CanOv values, followed by the old values of the
        /// same four columns.
        /// </summary>
        bool UpdatePriceTableValue(string PriceTableId, string Species, string Grade, double MBF, bool CanOv, string oldSpecies, string oldGrade, double oldMBF, bool oldCanOv);
        bool DeletePriceTableValue(string PriceTableId, string Species, string Grade, double MBF, bool CanOv);
        Task<string> BarCodeDelimeter();
        void SetFocus(Entry entry);
        Task<string> GetSSNONTAG();
        Task<string> GetSSTAG();
        Task<bool> UpdateTagDef(string ValNew, string Code);
        Task<ScaleSlipBatch> GetLatestScaleSlip();
        Task<string> GetPriceBasedOnLogRule(string LogRule,  string Diam, string Len);
		Task<string> GetMarketPrice(string Specie, string Grade, string Pricing);
        /// <summary>
        /// Returns dynamic items, so callers get no compile-time member checking.
        /// </summary>
        Task<ObservableCollection<dynamic>> GetSubLocValues(string Prefix);
        Task<string> GetTagModeDefault();
        Task<bool> UpdateTagModeDef(string ValNew, string Type);
		Task<string> GetScaleDef();

        /// <summary>
        /// These return string key/value pairs, whereas sub-locations come back as SubLocValues.
        /// </summary>
        Task<List<KeyValuePair<string, string>>> GetTruckers();
        Task<List<SubLocValues>> GetSubLocations();
        Task<List<KeyValuePair<string,string>>> GetLocations();
        Task<List<KeyValuePair<string, string>>> GetShifts();
        Task<List<KeyValuePair<string, string>>> GetProdCenters();
        Task<ObservableCollection<SubLocValues>> GetFromCode(string prefix, string code);
        Task<string> GetQuickCompleteShipConfig();
        Task<string> GetQuickCompleteTransferConfig();
        /// <summary>
        /// All four filters default to empty strings. The tag validator passes a prefix and a code,
        /// blocks on Result and keeps only the first CodeValue.
        /// </summary>
        Task<List<CodeValue>> GetFromCodesMaster(string prefix = "", string code = "", string val = "", string sequence = "");
        /// <summary>
        /// The optional value and sequence default to empty strings.
        /// </summary>
        Task<int> UpdateCodesMaster(string prefix, string code, string val = "", string sequence = "");
        Task<ScaledSaleBatch> GetLatestScaledSale();
    }
}
