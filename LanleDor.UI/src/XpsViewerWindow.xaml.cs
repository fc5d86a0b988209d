/*
 * Window that shows a paginated document through XAML bindings. The constructor makes the window
 * its own DataContext, and the Document property raises change notifications so the bound viewer
 * shows each newly assigned document.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

namespace LanleDor.UI
{
    /// <summary>
    /// Interaction logic for XpsViewerWindow.xaml
    /// </summary>
    public partial class XpsViewerWindow : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// The interface event stores its handlers in the propertyChanged field, which
        /// OnPropertyChanged invokes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                propertyChanged += value;
            }
            remove
            {
                propertyChanged -= value;
            }
        }

        public XpsViewerWindow()
        {
            this.InitializeComponent();

            // This makes bindings to Document in the XAML resolve against this window.
            this.DataContext = this;
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (propertyChanged != null)
                propertyChanged(this, e);
        }

        private IDocumentPaginatorSource document;
        public IDocumentPaginatorSource Document
        {
            get
            {
                return document;
            }
            set
            {
                // Assigning an equal document, or null when the field is already null, raises no
                // notification.
                if (object.Equals(value, document) == false)
                {
                    document = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Document"));
                }
            }
        }
    }

}
