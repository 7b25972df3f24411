/*
 * Builds a page for editing a shipment header: it fills a carrier picker, then adds one label and
 * one input control for each UDF config entry whose field name matches a property on the shipment
 * object, case-insensitively. The control type comes from the config: a code-list picker when a
 * prefix is set, otherwise a date picker, a yes/no switch or a text entry. Each control's ClassId
 * holds its field name, and the change handlers find the property with that name in the cached
 * Properties list and write the converted value straight into shpInfo.Shp. Saving rereads the date
 * pickers, copies vendor and unit ref, copies same-named properties into a PostData.Shipment and
 * submits it through the save view model. The page closes only when the save reports an empty
 * errors list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brironix.LumberTrack.Common.UI.Controls;
using SD = System.Diagnostics;
using CM = System.ComponentModel;
using System.ComponentModel;
using Xamarin.Forms.Internals;
using System.Reflection;
using Brironix.LumberTrack.Picking.Model.JSON.ShipmentEditShpHdr;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentEditShpHdr;
using PostData = Brironix.LumberTrack.Picking.Model.JSON.PostData.ShipmentEditShpHdr.PostData;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingEditShpHdr : Common.UI.Controls.HHStatusBarContentPage
    {
        #region Variables
        /// <summary>
        /// Text of the shipment property matched for the UDF being built; it is cleared before each
        /// property comparison.
        /// </summary>
        string currentValue;
        /// <summary>
        /// Config for the most recently matched UDF, read after the property loop to decide which
        /// control to build.
        /// </summary>
        ConfigValuesShpHdr currentConfigClass;
        /// <summary>
        /// Fetches the code list for each picker-type UDF, one call per field prefix.
        /// </summary>
        GetShpHdrCodeValuesViewModel CodesModel;
        RootCodesValues RootCodes;
        /// <summary>
        /// Public properties of the shipment's runtime type, captured once in the constructor.
        /// Every handler and the save search this list by case-insensitive name to turn a control's
        /// ClassId into a shipment field.
        /// </summary>
        IEnumerable<PropertyInfo> Properties;
        /// <summary>
        /// Edit target and binding context; handlers write into shpInfo.Shp immediately, so edits
        /// are already on the object before save.
        /// </summary>
        PickingGetShpInfoEditHdrViewModel shpInfo;
        string RootMessage;
        /// <summary>
        /// Stays null when the carrier lookup reports errors or returns no info, which leaves the
        /// carrier picker empty.
        /// </summary>
        ObservableCollection<string> Carriers;
        #endregion

        #region Constructors
        public PickingEditShpHdr(PickingGetShpInfoEditHdrViewModel ShpModel)
        {
            InitializeComponent();

            #region Catch Data From the Previous Screen
            shpInfo = ShpModel;
            #endregion

            #region Get the Carriers

            var objCarrierModel = new CarrierPickerViewModel();

            // With no ListViewInfo neither branch runs, so Carriers stays null and no carriers are
            // added.
            if (objCarrierModel.ListViewInfo != null)
            {
                //Errors found in the carrier lookup
                if (objCarrierModel.ListViewInfo.errors.Any())
                {
                    RootMessage = objCarrierModel.RootMessage;
                }
                else
                {
                    Carriers = objCarrierModel.Carriers;
                }
            }

            if (Carriers != null && Carriers.Count > 0)
            {
                foreach (string strCarrier in Carriers)
                {
                    cboCarrier.Items.Add(strCarrier);
                }

                // IndexOf returns -1 when the shipment's vendor is not in the list, which leaves
                // the picker with no selection.
                cboCarrier.SelectedIndex = cboCarrier.Items.IndexOf(shpInfo.Vendor);
            }

            // Shipments with status D, O or V cannot change carrier; the status is uppercased so
            // lowercase codes match too.
            if ((shpInfo.Shp.shpStatus.ToUpper() == "D")
                || (shpInfo.Shp.shpStatus.ToUpper() == "O")
                || (shpInfo.Shp.shpStatus.ToUpper() == "V"))
            {
                this.cboCarrier.IsEnabled = false;
            }

            #endregion

            #region See if There are UDFs to Display
            Title = "Shipment # " + shpInfo.ShipmentNumber.ToString() + " Edit";
            CodesModel = new GetShpHdrCodeValuesViewModel();
            GetUdfValuesShpHdrViewModel localUdfinfo = new GetUdfValuesShpHdrViewModel();

            // With the null-conditional, a null errors list compares as null against 0, which is
            // false, so the whole UDF section is skipped and Properties stays null.
            if (localUdfinfo.RootUDF.errors?.Count == 0)
            {
                // GetType returns the runtime type, so properties declared on a subclass of the
                // shipment are included.
                Properties = shpInfo.Shp.GetType().GetProperties();

                // Each config entry adds at most one label and control pair to shpHdrFields, in
                // config order.
                foreach (Brironix.LumberTrack.Picking.Model.JSON.UDFconfig.UDFconfig2 udf in localUdfinfo.RootUDF.UDFconfig.UDFconfig)
                {
                    foreach (PropertyInfo p in Properties)
                    {
                        currentValue = string.Empty;

                        // Field names are matched case-insensitively, and the break stops at the
                        // first matching property.
                        if (udf.udffieldname.ToUpper() == p.Name.ToUpper())
                        {
                            // A null property value gives a null FieldValue, which the control
                            // branches below treat as "no initial value".
                            currentValue = p.GetValue(shpInfo.Shp)?.ToString();
                            currentConfigClass = new ConfigValuesShpHdr()
                            {
                                FieldName = udf.udffieldname,
                                FieldLabel = udf.udffieldlabel,
                                FieldType = udf.udffieldtype,
                                FieldValue = currentValue,
                                FieldFormat = udf.udffieldformat,
                                FieldPrefix = udf.udffieldprefix,
                                FieldMaxLen = udf.udffieldmaxlen
                            };
                            break;
                        }
                    }

                    // Branch order decides the control: a non-empty prefix wins over everything
                    // else. For example, a field with a prefix and format 99/99/9999 becomes a
                    // code picker, not a date picker.
                    if (currentConfigClass != null)
                    {
                        #region Picker Field
                        if (!String.IsNullOrEmpty(currentConfigClass.FieldPrefix))
                        {
                            Label lblValue = new Label
                            {
                                Text = currentConfigClass.FieldLabel,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Style = (Style)Application.Current.Resources["lblLargeStyle"]
                            };
                            shpHdrFields.Children.Add(lblValue);
                            HHPicker pkrValue = new HHPicker
                            {
                                Padding = 0,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                ClassId = udf.udffieldname
                            };

                            // Result blocks the constructor until the code lookup for this prefix
                            // completes.
                            RootCodes = CodesModel.GetCodesInfo(currentConfigClass.FieldPrefix).Result;

                            // When the Code list is null or empty, the picker is still added and
                            // wired but has no items.
                            if (RootCodes.Codes.Code?.Count > 0)
                            {
                                foreach (Code code in RootCodes.Codes.Code)
                                {
                                    pkrValue.Items.Add(code.code);
                                }

                                if (!String.IsNullOrEmpty(currentConfigClass.FieldValue))
                                {
                                    // A stored value that is not among the codes gives index -1,
                                    // so nothing is selected.
                                    pkrValue.SelectedIndex = pkrValue.Items.IndexOf(currentConfigClass.FieldValue);
                                }
                            }

                            // The handler is attached after the initial SelectedIndex is set, so
                            // loading the stored value does not write back to the shipment.
                            pkrValue.SelectedIndexChanged += Picker_SelectedIndexChanged;
                            shpHdrFields.Children.Add(pkrValue);
                        }
                        #endregion

                        #region Date Picker

                        else if (currentConfigClass.FieldFormat == "99/99/9999"
                            || currentConfigClass.FieldName.Contains("udfdate"))
                        {
                            Label lblValue = new Label
                            {
                                Text = currentConfigClass.FieldLabel,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Style = (Style)Application.Current.Resources["lblLargeStyle"]
                            };
                            shpHdrFields.Children.Add(lblValue);
                            HHDatePicker dpValue = new HHDatePicker
                            {
                                ClassId = udf.udffieldname,
                                Padding = 0
                            };
                            if (!String.IsNullOrEmpty(currentConfigClass.FieldValue))
                            {
                                // DateTime.Parse uses the current culture and throws
                                // FormatException on text it cannot read, which escapes the
                                // constructor.
                                dpValue.Date = DateTime.Parse(currentConfigClass.FieldValue);
                            }
                            // PropertyChanged fires for any property of the control, not only
                            // Date. Each time, the date is written back as a yyyy-MM-dd string.
                            dpValue.PropertyChanged += DatePicker_PropertyChanged;
                            shpHdrFields.Children.Add(dpValue);
                        }
                        #endregion

                        #region Switch
                        else if (currentConfigClass.FieldFormat == "Yes/No"
                            || currentConfigClass.FieldName.Contains("udflogical"))
                        {
                            Label lblValue = new Label() { Text = currentConfigClass.FieldLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["lblLargeStyle"] };
                            shpHdrFields.Children.Add(lblValue);
                            HHSwitch Switchvalue = new HHSwitch()
                            {
                                ClassId = udf.udffieldname,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                TextOff = "NO",
                                TextOn = "YES"
                            };
                            // Toggled is wired before the initial value is set, so loading a
                            // stored true flips the switch and writes true back to the shipment.
                            Switchvalue.Toggled += SwitchLogic_Toggled;

                            //Set the Initial Switch Value
                            if (!String.IsNullOrEmpty(currentConfigClass.FieldValue))
                            {
                                // Boolean.Parse accepts "true" or "false" in any case and throws
                                // FormatException on anything else.
                                Switchvalue.IsToggled = Boolean.Parse(currentConfigClass.FieldValue);
                            }

                            shpHdrFields.Children.Add(Switchvalue);
                        }
                        #endregion

                        #region Editable String/Integer/Currency
                        else
                        {
                            Label lblValue = new Label { Text = currentConfigClass.FieldLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["lblLargeStyle"] };
                            shpHdrFields.Children.Add(lblValue);
                            Keyboard keyboardType = Keyboard.Text;
                            // Field names containing UDFINTEGER or UDFDECIMAL, such as
                            // udfinteger1, get the numeric keyboard; the entry still accepts text,
                            // and conversion happens in the handler.
                            if (currentConfigClass.FieldName.ToUpper().Contains("UDFINTEGER") || currentConfigClass.FieldName.ToUpper().Contains("UDFDECIMAL"))
                            {
                                keyboardType = Keyboard.Numeric;
                            }

                            HHIconEntry entryValue = new HHIconEntry
                            {
                                ClassId = udf.udffieldname,
                                Text = currentConfigClass.FieldValue,
                                Placeholder = "Value",
                                Keyboard = keyboardType
                            };

                            // Uses PropertyChanged rather than TextChanged, so the text is
                            // reconverted and stored on every property change of the entry.
                            entryValue.PropertyChanged += Entry_PropertyChanged;

                            shpHdrFields.Children.Add(entryValue);
                        }
                        #endregion
                    }
                }
            }

            // XAML bindings on the page read shpInfo, including its Vendor and UnitRef, which the
            // save later copies onto the shipment.
            BindingContext = shpInfo;
            #endregion

            saveIcon.Clicked += SaveIcon_Clicked;
            // Wired after the initial SelectedIndex is set, so showing the current vendor does not
            // overwrite shpInfo.Vendor.
            cboCarrier.SelectedIndexChanged += CboCarrier_SelectedIndexChanged;
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Converts a plain Entry's text by the target property's type name and writes it into the
        /// property named by the entry's ClassId, returning after the first match.
        /// </summary>
        void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            object value = null;
            var key = entry.ClassId;

            foreach (var prop in Properties)
            {
                if (prop.Name.ToUpper() == key.ToUpper())
                {
                    var propName = prop.PropertyType.Name;
                    if (!String.IsNullOrEmpty(entry.Text))
                    {
                        if (propName.ToUpper() == "DOUBLE")
                        {
                            double result;
                            value = Double.TryParse(entry.Text, out result) ? result : 0.0;
                        }
                        else if (propName.ToUpper() == "INT")
                        {
                            int result;
                            value = Int32.TryParse(entry.Text, out result) ? result : 0;
                        }
                        else
                        {
                            value = entry.Text;
                        }
                    }
                    else
                    {
                        if (propName.ToUpper() == "DOUBLE" || propName.ToUpper() == "INT")
                        {
                            value = 0;
                        }
                        else
                        {
                            value = entry.Text;
                        }
                    }
                    prop.SetValue(shpInfo.Shp, value);
                    return;
                }
            }
        }

        private void CboCarrier_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem comes from the inner Picker of the HHPicker control and becomes the
            // vendor copied to the shipment on save.
            shpInfo.Vendor = cboCarrier.Picker.SelectedItem.ToString();
        }

        private async void SaveIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                #region Call the ViewModel

                #region Gather Current Values from the View
                // Only HHDatePicker children are reread here; the other controls have already
                // written their values through their handlers.
                foreach (View child in shpHdrFields.Children)
                {
                    #region DatePicker Save
                    if (child.GetType() == typeof(HHDatePicker))
                    {
                        var dpTmp = (HHDatePicker)child;
                        foreach (var prop in Properties)
                        {
                            if (prop.Name.ToUpper() == dpTmp.ClassId.ToUpper())
                            {
                                // Dates are stored as strings in yyyy-MM-dd form, the same format
                                // DatePicker_PropertyChanged uses.
                                prop.SetValue(shpInfo.Shp, dpTmp.Date.ToString("yyyy-MM-dd"));
                                break;
                            }
                        }

                        continue;
                    }
                    #endregion
                }

                #endregion

                #region Fill Data
                var objPost = new PostData.Shipment();
                // Vendor and unit ref come from page-level fields and must be set on the shipment
                // before the copy loop below, or the post would miss them.
                shpInfo.Shp.vendor = shpInfo.Vendor;
                shpInfo.Shp.unitRef = shpInfo.UnitRef;

                var PostProperties = objPost.GetType().GetProperties();

                // Values are copied by case-insensitive name match. Shipment properties without a
                // counterpart in the post object are dropped, and SetValue throws if the types
                // differ, which the catch below reports.
                foreach (var prop in Properties)
                {
                    foreach (var propPost in PostProperties)
                    {
                        if (prop.Name.ToUpper() == propPost.Name.ToUpper())
                        {
                            var currentValue = prop.GetValue(shpInfo.Shp);
                            propPost.SetValue(objPost, currentValue);
                        }
                    }
                }


                #endregion

                // Constructing the view model performs the save; its ResultMessage is shown
                // whether or not the save succeeded.
                SaveShipmentEditShpHdrValuesViewModel objShpEditHdrModel = new SaveShipmentEditShpHdrValuesViewModel(objPost);
                await MessageBox.Show(objShpEditHdrModel.ResultMessage, false, true);
                // A null errors list makes this comparison false, so the page stays open.
                if (objShpEditHdrModel.RootShpEdit.errors?.Count == 0)
                {
                    //Navigates to the previous page (Shipment Tracking)
                    await Navigation.PopAsync(true);
                }
                objShpEditHdrModel = null;
                #endregion
            }
            catch (AggregateException ex)
            {
                // A PickingRemoteException anywhere among the inner exceptions is reported as a
                // network problem; any other aggregate shows its own message.
                if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                {
                    await MessageBox.Show("Please, verify your Network Connection.", false, true);
                }
                else
                {
                    await MessageBox.Show(ex.Message, false, true);
                }
            }
            catch (Exception ex)
            {
                await MessageBox.Show(ex.Message, false, true);
            }
        }


        /// <summary>
        /// Handles typed entries by converting their text with the target property's type name.
        /// Double parses with a fallback of 0.0, Int32 with a fallback of 0, and any other type
        /// takes the raw text. For example, "12a" on an Int32 property stores 0. Empty text stores
        /// 0 for numeric types and the empty or null text otherwise.
        /// </summary>
        void Entry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var entry = (HHIconEntry)sender;
            object value = null;
            var key = entry.ClassId;

            foreach (var prop in Properties)
            {
                if (prop.Name.ToUpper() == key.ToUpper())
                {
                    var propName = prop.PropertyType.Name;
                    if (!String.IsNullOrEmpty(entry.Text))
                    {
                        if (propName.ToUpper() == "DOUBLE")
                        {
                            double result;
                            value = Double.TryParse(entry.Text, out result) ? result : 0.0;
                        }
                        else if (propName.ToUpper() == "INT32")
                        {
                            int result;
                            value = Int32.TryParse(entry.Text, out result) ? result : 0;
                        }
                        else
                        {
                            value = entry.Text;
                        }
                    }
                    else
                    {
                        if (propName.ToUpper() == "DOUBLE" || propName.ToUpper() == "INT32")
                        {
                            value = 0;
                        }
                        else
                        {
                            value = entry.Text;
                        }
                    }
                    prop.SetValue(shpInfo.Shp, value);
                    return;
                }
            }
        }

        /// <summary>
        /// The switch's bool is written directly into the property named by its ClassId, without
        /// conversion.
        /// </summary>
        void SwitchLogic_Toggled(object sender, ToggledEventArgs e)
        {
            var switcher = (HHSwitch)sender;
            var key = switcher.ClassId;
            foreach (var prop in Properties)
            {
                if (prop.Name.ToUpper() == key.ToUpper())
                {
                    prop.SetValue(shpInfo.Shp, switcher.IsToggled);
                    return;
                }
            }
        }

        /// <summary>
        /// The property named by the picker's ClassId receives the current date as a yyyy-MM-dd
        /// string.
        /// </summary>
        void DatePicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var dpTmp = (HHDatePicker)sender;
            var key = dpTmp.ClassId;
            foreach (var prop in Properties)
            {
                if (prop.Name.ToUpper() == key.ToUpper())
                {
                    prop.SetValue(shpInfo.Shp, dpTmp.Date.ToString("yyyy-MM-dd"));
                    return;
                }
            }
        }

        /// <summary>
        /// The sender is the inner Picker, not the HHPicker. The method walks shpHdrFields to find
        /// the HHPicker that wraps this sender and writes its selected item text into the property
        /// named by that control's ClassId.
        /// </summary>
        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool wasFound = false;
            var picker = (Picker)sender;
            HHPicker lpTmp = new HHPicker();

            foreach (View child in shpHdrFields.Children)
            {
                if (child.GetType() == typeof(HHPicker))
                {
                    var key = child.ClassId;
                    lpTmp = (HHPicker)child;
                    foreach (var prop in Properties)
                    {
                        // Both the name match and the sender check are needed, because several
                        // code pickers can share this handler.
                        if (prop.Name.ToUpper() == key.ToUpper() && lpTmp.Picker == picker)
                        {

                            prop.SetValue(shpInfo.Shp, lpTmp.Picker.SelectedItem.ToString());
                            wasFound = true;
                            break;
                        }
                    }

                    // Stops scanning the remaining children once the sender's control has been
                    // handled.
                    if (wasFound)
                    {
                        return;
                    }

                    continue;
                }
            }
        }
        #endregion
    }
}
