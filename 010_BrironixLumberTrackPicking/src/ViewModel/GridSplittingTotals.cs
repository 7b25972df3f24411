/*
 * Copies grid totals into the display strings of a QueryTagEditViewModel. In grid mode the totals
 * come from the model's GetTotalFromModel over its Details, not from this instance's own
 * properties, and are written as three-decimal text. Otherwise only the original pieces text is
 * built from the first edit tag.
 */
using System.Linq;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail;

using System;

using Brironix.LumberTrack.Picking.Model;

namespace Brironix.LumberTrack.Picking.ViewModel
{
	public class GridSplittingTotals
	{
		public double OriginalQuantity { get; set; }
		public double OriginalVolume { get; set; }
		public double OriginalLength { get; set; }

		public double WorkingQuantity { get; set; }
		public double WorkingVolume { get; set; }
		public double WorkingLength { get; set; }

		public void GetTotal(QueryTagEditViewModel MainModel)
		{
			if (MainModel.UseGrid)
			{
				GridSplittingTotals totals = new GridSplittingTotals();
				// The result is cast to GridSplittingTotals, so GetTotalFromModel has to return
				// that type for the volumes, lengths and counts to be read.
				totals = (GridSplittingTotals) MainModel.GetTotalFromModel(MainModel.Details);
				MainModel.WrkVol = Math.Round(totals.WorkingVolume, 3).ToString("0.000");
				MainModel.OriginalVol = Math.Round(totals.OriginalVolume, 3).ToString("0.000");
				MainModel.LabelUnits = MainModel.TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit.Tag.FirstOrDefault().pcsVolUnit;
				MainModel.OriginaLineal = totals.OriginalLength.ToString("0.000");
				MainModel.WrkLineal = totals.WorkingLength.ToString("0.000");
				// Piece counts are shown as plain numbers, e.g. 12 becomes "12", while other units
				// keep three decimals, "12.000".
				if (MainModel.IsCastForPCS)
				{
					MainModel.WrkCount = Convert.ToString(totals.WorkingQuantity);
					MainModel.OriginalCount = Convert.ToString(totals.OriginalQuantity);
				}
				else
				{
					MainModel.WrkCount = Convert.ToString(Math.Round(totals.WorkingQuantity, 3).ToString("0.000"));
					MainModel.OriginalCount = Convert.ToString(Math.Round(totals.OriginalQuantity, 3).ToString("0.000"));
				}
			}
			else
			{
				// Joins the first tag's quantity and pieces units with one space.
				MainModel.OriginalPcs = $"{MainModel.RootEditTag.Tags.Tag.FirstOrDefault().quantityUnit} {MainModel.RootEditTag.Tags.Tag.FirstOrDefault().piecesUnit}";
			}
		}
	}
}
