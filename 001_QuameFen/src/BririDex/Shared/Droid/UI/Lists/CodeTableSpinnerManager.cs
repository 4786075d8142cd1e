using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Droid.UI.Lists
{
    /// <summary>
    /// Fills a spinner with the elements of a code table, each row showing the element's display
    /// text in the given row layout and text view.
    /// </summary>
    public class CodeTableSpinnerManager<TDisplay, TCode> : BaseSpinnerManager<CodeTableElement<TDisplay, TCode>>
    {
        public CodeTableSpinnerManager(FragmentActivity oActivity, Spinner oMainSpinner, CodeTable<TDisplay, TCode> oCodeTable, int iItemLayoutID, int iTextViewID)
            : base(oActivity, oMainSpinner)
        {
            CodeTable = oCodeTable;
            ItemLayoutID = iItemLayoutID;
            TextViewID = iTextViewID;
        }

        protected CodeTable<TDisplay, TCode> CodeTable { get; set; }

        protected int ItemLayoutID { get; set; }

        protected int TextViewID { get; set; }

        /// <summary>
        /// Loads the table once and selects the element whose code matches oMatch (and whose
        /// display text matches too, unless oMatch's display is empty). Without a match the
        /// first element stays selected. A second call changes nothing and returns false.
        /// </summary>
        public override Task<bool> Populate(CodeTableElement<TDisplay, TCode> oMatch)
        {
            if (Data != null)
            {
                return Task.FromResult(false);
            }

            Data = CodeTable?.Elements.ToList() ?? new List<CodeTableElement<TDisplay, TCode>>();

            var iSelected = 0;
            if (oMatch != null)
            {
                // The table compares codes its own way (string codes ignore case); its first row
                // with the code gives the code as the table spells it.
                var oFirst = CodeTable?.Match(oMatch.Code);
                var bAnyDisplay = oMatch.Display == null || oMatch.Display.ToString().Length == 0;
                var iMatch = oFirst == null ? -1 : Data.FindIndex(e => e != null
                    && EqualityComparer<TCode>.Default.Equals(e.Code, oFirst.Code)
                    && (bAnyDisplay || EqualityComparer<TDisplay>.Default.Equals(e.Display, oMatch.Display)));
                Logger.Trace("[CodeTableSpinnerManager:Populate] iMatch=" + iMatch.ToString());
                if (iMatch >= 0)
                {
                    iSelected = iMatch;
                }
            }

            Activity.RunOnUiThread(() =>
            {
                Spinner.Adapter = new CodeTableAdapter
                {
                    AdapterData = Data,
                    AdapterContext = Activity,
                    ItemLayoutID = ItemLayoutID,
                    TextViewID = TextViewID
                };
                if (iSelected > 0)
                {
                    Spinner.SetSelection(iSelected);
                }
            });

            return Task.FromResult(true);
        }

        protected class CodeTableAdapter : BaseListCollectionAdapter<CodeTableElement<TDisplay, TCode>>
        {
            public int ItemLayoutID { get; set; }

            public int TextViewID { get; set; }

            public override int GetItemViewType(int iPosition)
            {
                return ItemLayoutID;
            }

            /// <summary>
            /// The text goes to the TextViewID view; when the layout has none (callers pass ids of
            /// other layouts), to android:id/text1, the row itself or its first text view.
            /// </summary>
            public override View PopulateView(int iPosition, View oView, ViewGroup oParent)
            {
                var oTextView = oView.FindViewById(TextViewID) as TextView
                    ?? oView.FindViewById(Android.Resource.Id.Text1) as TextView
                    ?? FindFirstTextView(oView);
                if (oTextView != null)
                {
                    oTextView.Text = this[iPosition]?.Display?.ToString() ?? "";
                }
                return oView;
            }

            protected static TextView FindFirstTextView(View oView)
            {
                if (oView is TextView oTextView)
                {
                    return oTextView;
                }
                if (oView is ViewGroup oGroup)
                {
                    for (var i = 0; i < oGroup.ChildCount; i++)
                    {
                        var oFound = FindFirstTextView(oGroup.GetChildAt(i));
                        if (oFound != null)
                        {
                            return oFound;
                        }
                    }
                }
                return null;
            }
        }
    }
}
