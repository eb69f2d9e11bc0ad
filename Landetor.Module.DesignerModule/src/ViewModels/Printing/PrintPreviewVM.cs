/*
 * Builds a print preview of the injected scene as an XPS document and exposes it through
 * SourceDocument for the view to bind to. Contractor name, description and assembly cost read and
 * write straight through to the scene's print setup. The drawing and printing flags are kept only
 * in this view model. showDocument runs from RefreshPreviewCommand and on every navigation to the
 * view. It turns the scene's page orientation and size into a print ticket, packs the flags into
 * option objects for a ScenePaginator, writes the paginated pages to a temporary XPS file from the
 * file source service, and publishes that file's fixed document sequence.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Common.FileSource;
using Landetor.Common.Designer.Scene;
using Landetor.Module.DesignerModule.Views.Printing;
using System.Windows.Xps.Packaging;
using System.IO.Packaging;
using System.IO;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Controls;
using System.Printing;


namespace Landetor.Module.DesignerModule.ViewModels.Printing
{
    /// <summary>
    /// Exported through MEF and used as a Prism navigation target. IsNavigationTarget returns true,
    /// so Prism reuses an existing instance instead of creating a new one for each navigation.
    /// </summary>
    [Export]
    public class PrintPreviewVM : NotificationObject ,INavigationAware
    {
        /// <summary>
        /// Replaced on every rebuild: showDocument sets it to null first, then to the new sequence,
        /// and each assignment raises a change notification.
        /// </summary>
        public FixedDocumentSequence SourceDocument
        {
            get { return _xpsDocument; }
            set
            {
                _xpsDocument = value;
                RaisePropertyChanged(() => SourceDocument);
            }
        }
        private FixedDocumentSequence _xpsDocument;

        //zmienne zwiazane z konfguracja wizualizacji

        /// <summary>
        /// The scene to print.
        /// </summary>
        private IScene _scene;

        //general

        /// <summary>
        /// The contractor name.
        /// </summary>
        public string ContractorName
        {
            get
            {
                // Passes straight through to the scene's print setup, so the value lives with the
                // scene and survives this view model. _scene must be set, which the constructor
                // guarantees.
                return _scene.ScenePrintSetup.ContractorName;
            }
            set
            {
                _scene.ScenePrintSetup.ContractorName = value;
                RaisePropertyChanged(() => ContractorName);
            }
        }
        /// <summary>
        /// The description.
        /// </summary>
        public string Description
        {
            get
            {
                return _scene.ScenePrintSetup.PrintDescription;
            }
            set
            {
                _scene.ScenePrintSetup.PrintDescription = value;
                RaisePropertyChanged(() => Description);
            }
        }
        //sprinklery
        /// <summary>
        /// A value indicating whether to fill the sprinklers.
        /// </summary>
        public bool FillSprinklers
        {
            get
            {
                return _fillSprinklers;
            }
            set
            {
                _fillSprinklers = value;
                RaisePropertyChanged(() => FillSprinklers);
            }
        }
        private bool _fillSprinklers;

        /// <summary>
        /// A value indicating whether to draw the sprinklers texts.
        /// </summary>
        public bool DrawSprinklersText
        {
            get
            {
                return _drawSprinklersTexts;
            }
            set
            {
                _drawSprinklersTexts = value;
                RaisePropertyChanged(() => DrawSprinklersText);
            }
        }
        private bool _drawSprinklersTexts;

        /// <summary>
        /// A value indicating whether to print the sprinklers list.
        /// </summary>
        public bool PrintSprinklersList
        {
            get
            {
                return _printSprinklersList;
            }
            set
            {
                _printSprinklersList = value;
                RaisePropertyChanged(() => PrintSprinklersList);
            }
        }
        private bool _printSprinklersList;
        //sekcje
        /// <summary>
        /// A value indicating whether to draw the sections texts.
        /// </summary>
        public bool DrawSectionsText
        {
            get
            {
                return _drawSectionText;
            }
            set
            {
                _drawSectionText = value;
                RaisePropertyChanged(() => DrawSectionsText);
            }
        }
        private bool _drawSectionText;

        /// <summary>
        /// A value indicating whether to draw the sections.
        /// </summary>
        public bool DrawSections
        {
            get
            {
                return _drawSections;
            }
            set
            {
                _drawSections = value;
                RaisePropertyChanged(() => DrawSections);
            }
        }
        private bool _drawSections;

        /// <summary>
        /// A value indicating whether to print the sections elements list.
        /// </summary>
        public bool PrintSectionsElementsList
        {
            get
            {
                return _printSectionsElementsList;
            }
            set
            {
                _printSectionsElementsList = value;
                RaisePropertyChanged(() => PrintSectionsElementsList);
            }
        }
        private bool _printSectionsElementsList;

        /// <summary>
        /// A value indicating whether to draw the sections on each page.
        /// </summary>
        public bool DrawSectionOnEachPage
        {
            get
            {
                return _drawSectionOnEachPage;
            }
            set
            {
                _drawSectionOnEachPage = value;
                RaisePropertyChanged(() => DrawSectionOnEachPage);
            }
        }
        private bool _drawSectionOnEachPage;

        //ostatnia strona

        /// <summary>
        /// A value indicating whether to print the equipment summary.
        /// </summary>
        public bool PrintEquipmentSummary
        {
            get
            {
                return _printEquipmentSummary;
            }
            set
            {
                _printEquipmentSummary = value;
                RaisePropertyChanged(() => PrintEquipmentSummary);
            }
        }
        private bool _printEquipmentSummary;

        /// <summary>
        /// A value indicating whether to draw the ditches.
        /// </summary>
        public bool DrawDitches
        {
            get
            {
                return _drawDitches;
            }
            set
            {
                _drawDitches = value;
                RaisePropertyChanged(() => DrawDitches);
            }
        }
        private bool _drawDitches;

        /// <summary>
        /// A value indicating whether to print the total costs.
        /// </summary>
        public bool PrintTotalCosts
        {
            get
            {
                return _printTotalCosts;
            }
            set
            {
                _printTotalCosts = value;
                RaisePropertyChanged(() => PrintTotalCosts);
            }
        }
        private bool _printTotalCosts;

        /// <summary>
        /// Gets or sets the cost of the assembly.
        /// </summary>
        /// <value>
        /// The cost of the assembly.
        /// </value>
        public double AssemblyCost
        {
            // Also read by showDocument when it fills the costs options, so an edit shows in the
            // preview only after the next rebuild.
            get
            {
                return _scene.ScenePrintSetup.AssemblyCost;
            }
            set
            {
                _scene.ScenePrintSetup.AssemblyCost = value;
                RaisePropertyChanged(() => AssemblyCost);
            }
        }

        /// <summary>
        /// Gets the command used to refresh the preview.
        /// </summary>
        public ICommand RefreshPreviewCommand
        {
            // Assigned once by createCommands during construction and never replaced afterwards.
            get;
            private set;
        }

        [ImportingConstructor]
        public PrintPreviewVM(IScene scene)
        {
 
            // Must be assigned before anything reads ContractorName, Description or AssemblyCost,
            // because those getters dereference it.
            _scene = scene;

            // Defaults print the lists, equipment summary, ditches and total costs and keep
            // sections per page off. FillSprinklers, DrawSprinklersText, DrawSections and
            // DrawSectionsText are not set here, so they stay false.
            PrintSprinklersList = true;
            PrintSectionsElementsList = true;
            PrintEquipmentSummary = true;
            DrawDitches = true;
            PrintTotalCosts = true;
            DrawSectionOnEachPage = false;

            
            createCommands();
        }

        private void createCommands()
        {
            // Created without a CanExecute delegate, so refresh is always enabled. Each run
            // rebuilds the whole preview file.
            RefreshPreviewCommand = new DelegateCommand(
                () =>
                {
                    showDocument();
                });
        }

        /// <summary>
        /// The PrintDialog is never shown. Only its PrintTicket and its printable area are used, to
        /// size the paginator and to drive the XPS writer.
        /// </summary>
        private void showDocument()
        {
            //dokument
            PrintDialog printDialog = new PrintDialog();

            //tryb strony
            PageMediaSize printPageMediaSize = null;

            //podstawowe informacje o orientacji i rozmiarze strony
            if (_scene.SceneSetup.PageOrientation == Landetor.Common.Designer.Scene.PageOrientation.Landscape)
            {
                // Only landscape is set explicitly. Any other orientation leaves the ticket's
                // default in place.
                printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
            }

            // A3 and A4 map to the ISO media sizes. For any other page size printPageMediaSize
            // stays null, and that null is what gets assigned to the ticket below.
            if (_scene.SceneSetup.PageSize == PageSize.A3)
            {
                printPageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA3);
            }
            else if (_scene.SceneSetup.PageSize == PageSize.A4)
            {
                printPageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA4);
            }

            //ustawiamy rozmiar strony
            printDialog.PrintTicket.PageMediaSize = printPageMediaSize;

            // Options are copied from the backing fields at this moment. Toggling a flag therefore
            // changes nothing on screen until the next refresh or navigation.
            ScenePaginatorSprinklersOptions sprinklersOptions = new ScenePaginatorSprinklersOptions()
            {
                DrawSprinklersText = _drawSprinklersTexts,
                FillSprinklers = _fillSprinklers,
                PrintSprinklersList = _printSprinklersList
            };

            ScenePaginatorSectionsOptions sectionsOptions = new ScenePaginatorSectionsOptions()
            {
                DrawSections = _drawSections,
                DrawSectionsDescriptions = _drawSectionText,
                PrintSectionElementsList = _printSectionsElementsList,
                DrawSectionPerPage = _drawSectionOnEachPage
            };

            ScenePaginatorCostsOptions costsOptions = new ScenePaginatorCostsOptions()
            {
                AssemblyCost = AssemblyCost,
                PrintTotalCosts = _printTotalCosts
            };

            //utworzenie interpretera sceny na potrzeby druku
            ScenePaginator paginator = new ScenePaginator(new System.Windows.Size(printDialog.PrintableAreaWidth,
                                                                   printDialog.PrintableAreaHeight),
                                                              ContractorName,
                                                              Description,
                                                              sprinklersOptions,
                                                              sectionsOptions,
                                                              costsOptions,
                                                              _printEquipmentSummary,
                                                              _drawDitches);

            // The bound document is cleared before the old package is closed and its file deleted
            // below, so the view no longer points at it during that teardown.
            SourceDocument = null;

            // The same file name is mapped on every call, so each rebuild replaces the previous
            // preview file rather than adding a new one.
            IFileSourceService fileSource1 = ServiceLocator.Current.GetInstance<IFileSourceService>();
            string path = fileSource1.MapPath("temp.xps");
            
            // The Uri constructor throws if MapPath does not return an absolute path. The same URI
            // is the key used with PackageStore below.
            Uri uri = new Uri(path, UriKind.Absolute);

            // A package still registered under this URI from an earlier preview is closed and
            // removed from the store, so the file can be deleted and created again.
            Package package = PackageStore.GetPackage(uri);

            if (package != null)
            {
                package.Close();
            }

            PackageStore.RemovePackage(uri);

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            // Opened read-write on a freshly created file. It is left open when this method
            // returns.
            XpsDocument xpsDoc = new XpsDocument(path, FileAccess.ReadWrite, CompressionOption.Normal);

            System.Windows.Xps.XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
            // Writes all pages synchronously, using the same ticket whose printable area sized the
            // paginator.
            writer.Write(paginator, printDialog.PrintTicket);

            // The sequence is read from the XPS document that was just written, not from the
            // paginator.
            FixedDocumentSequence doc = xpsDoc.GetFixedDocumentSequence();
            doc.Name = "Landetor_document";

            SourceDocument = doc;
        }

        #region INavigationAware Members

        /// <summary>
        /// Always true, so every navigation request to this view reuses this instance.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Change notifications make bindings reread the three values from the scene's print setup,
        /// which is held outside this view model. The preview is then rebuilt with the current
        /// flags.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            RaisePropertyChanged(()=>AssemblyCost);
            RaisePropertyChanged(()=>ContractorName);
            RaisePropertyChanged(()=>Description);
            showDocument();
        }

        #endregion
    }
}
