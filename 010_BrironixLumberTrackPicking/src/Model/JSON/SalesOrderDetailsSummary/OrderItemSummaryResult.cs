/*
 * Response shape for an item summary: RootItemSummary holds SalesOrderItemSummary, whose result1
 * list holds one Result1 row per item, plus typed errors. Result1 mixes types: dispNum and
 * quantity are strings while ordNum, ordItem, groupNum and shpNum are doubles.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetailsSummary
{
    public class Error
    {
        public string _errorMsg { get; set; }
        public string _errorNum { get; set; }
    }

    public class Result1 : INotifyPropertyChanged
    {
        public double ordNum { get; set; }
        public double ordItem { get; set; }
        public string dispNum { get; set; }
        public string proType { get; set; }
        public string product { get; set; }
        public string productDesc { get; set; }
        public string itemDesc { get; set; }
        public string quantity { get; set; }
        public string quantityDesc { get; set; }
        public bool fullyStaged { get; set; }
        public double groupNum { get; set; }
        public double shpNum { get; set; }
        public bool isSummaryView { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class RootItemSummary
    {
        public SalesOrderItemSummary SalesOrderItemSummary { get; set; }
        public List<Error> errors { get; set; }

        public RootItemSummary()
        {
            SalesOrderItemSummary = new SalesOrderItemSummary();
            errors = new List<Error>();
        }
    }

    /// <summary>
    /// Unlike the other wrappers, no constructor creates result1, so it stays null when the JSON
    /// omits it and must be checked before iterating.
    /// </summary>
    public class SalesOrderItemSummary
    {
        public List<Result1> result1 { get; set; }
    }
}
