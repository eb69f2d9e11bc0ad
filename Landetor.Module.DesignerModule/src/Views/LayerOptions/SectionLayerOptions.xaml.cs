/*
 * Options view for section layers, exported for ISection. MEF sets the imported view model as the
 * DataContext, and the Layer property reads and writes through it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.ViewModels.LayerOptions;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Layer;
using Landetor.Common;

namespace Landetor.Module.DesignerModule.Views.LayerOptions
{
    [LayerSceneObjectViewExport(typeof(ISection))]
    public partial class SectionLayerOptions : UserControl, ILayerOptionsView
    {
        public SectionLayerOptions()
        {
            InitializeComponent();
        }

        [Import]
        public SectionLayerOptionsVM ViewModel
        {
            get { return (SectionLayerOptionsVM)this.DataContext; }
            set { this.DataContext = value; }
        }

        #region ILayerOptionsView Members

        /// <summary>
        /// Works only after the ViewModel import has set DataContext; before that, ViewModel is
        /// null.
        /// </summary>
        public ILayer Layer
        {
            get { return ViewModel.Layer; }
            set { ViewModel.Layer = value; }
        }

        #endregion
        
    }
}
