/*
 * Options view for the add-valve-box tool, exported for IAddValveBoxToolOptions. The imported view
 * model becomes the DataContext, and ToolOptions is passed through to it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.ViewModels.ToolOptions;
using Landetor.Common.Designer.Tool;
using Landetor.Common;

namespace Landetor.Module.DesignerModule.Views.ToolOptions
{
    [ToolOptionsViewExport(typeof(IAddValveBoxToolOptions))]
    public partial class AddValveBoxOptions : UserControl, IToolOptionsView
    {
        public AddValveBoxOptions()
        {
            InitializeComponent();
        }

        #region IToolOptionsView Members

        /// <summary>
        /// Requires the ViewModel import first, because the view model is read back from
        /// DataContext.
        /// </summary>
        public IToolOptions ToolOptions
        {
            get { return ViewModel.ToolOptions; }
            set { ViewModel.ToolOptions = value; }
        }

        #endregion

        [Import]
        public AddValveBoxOptionsVM ViewModel
        {
            get { return (AddValveBoxOptionsVM)this.DataContext; }
            set { this.DataContext = value; }
        }

    }
}
