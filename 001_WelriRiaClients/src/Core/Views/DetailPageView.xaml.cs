/*
 * A content view that hosts check buttons and page views inside its absolute layout. Init copies
 * two button lists and subscribes to their Checked events. Mutex buttons untoggle other toggled
 * buttons in the same group. Skip buttons show the ISkipPage children whose SkipPageID matches the
 * checked button's and hide the rest. Init must be called after construction so the lists exist
 * before any event fires.
 */
using WelriRia.Clients.Core.Models;
using WelriRia.Clients.Core.Views.UserControls;
using WelriRia.Common;
using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelriRia.Clients.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPageView : ContentView
    {
        #region Property
        public CachedImage ImgBackground
        {
            get { return img_background; }
        }
        public AbsoluteLayout SLayoutMain
        {
            get { return sLayout_main; }
        }
        public Grid Grid
        {
            get { return grid; }
        }

        private List<us_checkButton> ListMutexCheckBtns { get; set; }

        private List<us_checkButton> SkipPageBtns { get; set; }
        #endregion

        public DetailPageView()
        {
            InitializeComponent();
        }

        public void Init(List<us_checkButton> mListMutexCheckBtns, List<us_checkButton> mSkipPageBtns)
        {
            // Copying the caller's lists means later changes to those lists don't change which
            // buttons this view tracks; the button objects themselves are shared.
            ListMutexCheckBtns = new List<us_checkButton>(mListMutexCheckBtns);
            SkipPageBtns = new List<us_checkButton>(mSkipPageBtns);
            foreach (var item in ListMutexCheckBtns)
            {
                item.Checked += Item_Checked;
            }

            foreach (var item in SkipPageBtns)
            {
                item.Checked += SkipBtn_Checked;
            }

            // The first skip button is toggled only when there are at least two, so with zero or
            // one skip button none is preselected.
            if (mSkipPageBtns.Count > 1)
            {
                mSkipPageBtns[0].IsToggled = true;
            }
        }

        /// <summary>
        /// Scans every mutex button with cbtn's GroupName and untoggles each other toggled one;
        /// buttons in other groups are left alone.
        /// </summary>
        private void Item_Checked(us_checkButton cbtn)
        {
            foreach (var item in ListMutexCheckBtns)
            {
                if (item.GroupName == cbtn.GroupName)
                {
                    if (!cbtn.Equals(item))
                    {
                        // Only buttons that are still toggled are reset, so setCMD(false) is not
                        // sent to buttons already off.
                        if (item.IsToggled)
                        {
                            item.IsToggled = false;
                            item.setCMD(false);
                        }
                    }
                }
            }
        }

        private void SkipBtn_Checked(us_checkButton sbtn)
        {
            var currentPageId = sbtn.SkipPageID;
            foreach (var item in sLayout_main.Children)
            {
                // Skip buttons are never hidden, so the user can still switch pages.
                if (item is us_checkButton && (item as us_checkButton).ControlType == Enum_ControlType.UserSkipButton)
                {
                    continue;
                }

                if (item is ISkipPage)
                {
                    var page = item as ISkipPage;

                    if (page != null)
                    {
                        SetPageVisible(currentPageId, item, page.SkipPageID);
                    }
                }
            }
        }

        /// <summary>
        /// When either ID is null or empty the view keeps its current visibility. For example, with
        /// current ID "A" a page "A" is shown and a page "B" is hidden.
        /// </summary>
        private void SetPageVisible(string currentPageid, View item, string pageId)
        {
            if (string.IsNullOrEmpty(currentPageid) || string.IsNullOrEmpty(pageId))
                return;
            if (currentPageid.Equals(pageId))
            {
                item.IsVisible = true;
            }
            else if (!currentPageid.Equals(pageId) && !string.IsNullOrEmpty(pageId))
            {
                item.IsVisible = false;
            }
        }
    }
}
