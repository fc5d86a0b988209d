/*
 * Shows an article description and a link to it. The description lives in a field, while the URL
 * lives only in the hyperLink element, and each real change raises PropertyChanged so bindings on
 * this control refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace LanleDor.UI
{
    /// <summary>
    /// Defines the 'ArticleLink' user control.
    /// </summary>
    public partial class ArticleLink : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for ArticleDescription; it stays null until the first set.
        /// </summary>
        private string articleDescription;

        /// <summary>
        /// Create a new instance of the ArticleLink user control.
        /// </summary>
        public ArticleLink()
        {
            InitializeComponent();

            // 'mark' the root grid panel as the data-context; this is
            // used for the label's binding
            this.DataContext = this;
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        public string ArticleDescription
        {
            get
            {
                return this.articleDescription;
            }
            set
            {
                // Equal values skip both the assignment and the event, so writing the same text
                // twice raises only one notification.
                if (!value.Equals(this.articleDescription))
                {
                    this.articleDescription = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("ArticleDescription"));
                }
            }
        }

        public string ArticleUrl
        {
            get
            {
                // There is no field for the URL; it is read straight from the hyperLink element.
                return this.hyperLink.NavigateUrl;
            }
            set
            {
                if (!value.Equals(this.hyperLink.NavigateUrl))
                {
                    // Text and NavigateUrl receive the same value, so the link displays its own
                    // URL.
                    this.hyperLink.Text = value;
                    this.hyperLink.NavigateUrl = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("ArticleUrl"));
                }
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

    }
}
