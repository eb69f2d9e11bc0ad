/*
 * Builds a multi-page printable report for the irrigation scene held by the service locator, as a
 * WPF DocumentPaginator. The constructor resolves the repositories and then calls countPages,
 * which measures fonts, sizes table columns, builds the row lists for each enabled report and adds
 * up the page count. GetPage later turns a global page number into a local page of one section in
 * a fixed order: scene plan, sprinkler list, section element list, equipment summary, ditches
 * plan, one plan per section, cost summary. Plan pages combine a PageVisual and a SceneVisual that
 * share one transform provider, while list pages are drawn straight into a DrawingVisual from the
 * row lists countPages prepared. Every page gets a footer with its number and the total from
 * _pageCount.
 */
namespace Landetor.Module.DesignerModule.Views.Printing {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using CommonServiceLocator;
    using System.Globalization;
    using System.Windows.Documents;
    using System.Windows;
    using System.Windows.Media;
    using Landetor.Common.Designer;
    using Landetor.Common.Designer.Layer;
    using Landetor.Common.Designer.Scene;
    using Landetor.Module.DesignerModule.Properties;
    using Landetor.Module.DesignerModule.Views.Converters;
    using Landetor.Module.DesignerModule.Views.Controls.Visuals;
    using Landetor.Module.DesignerModule.Views.Controls.Visuals.Misc;
    using Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects;
    using Landetor.Business.Core.Repository;
    using Landetor.Model.DTO.Core;

    /// <summary>
    /// countPages runs in the constructor, so every count, row list and column width is fixed
    /// before the first GetPage call, and the scene and repository data are read only at
    /// construction time for the lists. Plan pages are built fresh on each GetPage call from the
    /// current scene.
    /// </summary>
    public class ScenePaginator : DocumentPaginator {
        /// <summary>
        /// Lets one DocumentPage carry several independent visuals (page frame, scene and footer)
        /// by making them children of a single panel. VisualCollection(this) parents each added
        /// visual to the panel.
        /// </summary>
        class DummyPanel : System.Windows.Controls.Panel {
            private VisualCollection _graphicsList;

            public DummyPanel() {
                _graphicsList = new VisualCollection(this);
            }

            /// <summary>
            /// Both overrides are what lets WPF walk the panel's children when it renders the page.
            /// Without them the added visuals would not be drawn.
            /// </summary>
            protected override Visual GetVisualChild(int index) {
                return _graphicsList[index];
            }

            protected override int VisualChildrenCount {
                get { return _graphicsList.Count; }
            }

            public void AddVisual(Visual v) {
                _graphicsList.Add(v);
            }
        }

        /// <summary>
        /// countSprinklers fills one row per scene sprinkler, in scene order. Lookups that find no
        /// catalogue record leave empty strings, zero prices and Guid.Empty ids here. The equipment
        /// summary groups these rows by SprinklerId and HeadId.
        /// </summary>
        class SprinklerRowItem {
            public string SprinklerType { get; set; }
            public string SprinklerName { get; set; }
            public string SprinklerProducer { get; set; }
            public Guid SprinklerId { get; set; }
            public string HeaderName { get; set; }
            public string HeaderProducer { get; set; }
            public double HeaderAngle { get; set; }
            public double HeaderRange { get; set; }
            public Guid HeadId { get; set; }
            public double SprinklerPrice { get; set; }
            public double HeadPrice { get; set; }
            public double SprinklerRange { get; set; }
            public double SprinklerAngle { get; set; }
            public string SprinklerConnectorSizeName { get; set; }
        }

        /// <summary>
        /// countSprinklers adds one row per connector id found in a sprinkler's connection set, so
        /// a connector used twice gives two rows and the equipment summary counts both.
        /// </summary>
        public class SprinklerConnectionSetRowItem {
            public Guid ConnectorId { get; set; }
            public string ConnectorName { get; set; }
            public string ConnectorProducer { get; set; }
            public int? TubeInDiameter { get; set; }
            public int? TubeOutDiameter { get; set; }
            public string ConnectorTypeName { get; set; }
            public string ConnectorSizeName { get; set; }
            public double ConnectorPrice { get; set; }
        }

        /// <summary>
        /// Rows for tubes, connectors and valves of all sections. ElementNumber is the segment or
        /// node number, and -1 for valve rows, which the list page then numbers by their position
        /// instead.
        /// </summary>
        class SectionElementRowItem {
            public int ElementNumber { get; set; }
            public string ElementName { get; set; }
            public string ElementProducer { get; set; }
            public int? TubeDiameter { get; set; }
            public string ElementTypeName { get; set; }
            public string ConnectorSizeName { get; set; }
            public Guid ElementId { get; set; }
            public double ElementPrice { get; set; }
        }

        /// <summary>
        /// A tube row whose ElementPrice holds the price per meter. TotalPrice multiplies it by the
        /// segment length, for example 4.5 m at 2.00 gives 9.00.
        /// </summary>
        class TubeElementRowItem : SectionElementRowItem {
            public double TubeLength { get; set; }
            public double TotalPrice {
                get {
                    return this.TubeLength * this.ElementPrice;
                }
            }

        }

        /// <summary>
        /// One aggregated line of the equipment summary. For tubes, EquipmentCount holds whole
        /// meters rather than pieces, so TotalCost is meters times the per-meter price, for example
        /// 8 m times 2.50 gives 20.00.
        /// </summary>
        class EquipmentSummaryRowItem {
            public string EquipmentName { get; set; }
            public string EquipmentProducer { get; set; }
            public string EquipmentSpecification { get; set; }
            public double PricePerPiece { get; set; }
            public int EquipmentCount { get; set; }
            public string CountDimension { get; set; }
            public double TotalCost {
                get {
                    return PricePerPiece * EquipmentCount;
                }
            }
        }

        /// <summary>
        /// One line of the cost summary page, a label and an amount.
        /// </summary>
        class CostSummaryRowItem {
            public string CostName { get; set; }
            public double CostValue { get; set; }
        }

        // 96 dpi == 37.79527559055118 px/cm
        private const double DpiToCm = 37.79527559055118;
        /// <summary>
        /// Reciprocal of DpiToCm, 2.54 / 96 ≈ 0.026458, used to map visual pixels back to scene
        /// centimetres.
        /// </summary>
        private const double CmToDpi = 0.026458333333333334;
        private const double CmToInch = 0.39;
        /// <summary>
        /// Page margins in device-independent pixels. The top/bottom margin is half of the
        /// left/right margin and DefaultMargin is one fifth of it, and all table spacing is built
        /// from these three.
        /// </summary>
        private const double HeaderLeftRightMargin = 37.44;
        private const double HeaderTopBottomMargin = 18.72;
        private const double DefaultMargin = 7.488000000000001;
        /// <summary>
        /// Sample string with capitals, lowercase letters and digits, used only to measure line
        /// height for each font size.
        /// </summary>
        private const string TestText = "ABCDEFGHIJKLMNOPQRSTUWXYZabcdefghijklmnopqrstuwxyz0123456789";

        /// <summary>
        /// Layout metrics that countPages fills in. The drawing methods and the rows-per-page
        /// arithmetic both read them, so they must agree for rows to fit on a page.
        /// </summary>
        private Typeface _headertypeface;
        private Typeface _normaltypeface;
        private double _headerfontSize;
        private double _headerHeight;
        private Pen _separatorPen;
        private double _listHeaderFontSize;
        private double _listSubHeaderFontSize;
        private double _listItemFontSize;
        private double _listHeaderHeight;
        private double _listSubHeaderHeight;
        private double _listItemHeight;
        private double _footerFontSize;
        private double _footerHeight;

        /// <summary>
        /// Width of the widest sample footer text. The footer starts at a fixed X, page width minus
        /// margin minus this width, so its text begins at the same place on every page.
        /// </summary>
        private double _footerWidth;

        private double _rowNumberColumnWidth;
        private double _sprinklerTypeColumnWidth;
        private double _sprinklerStandardColumnWidth;

        /// <summary>
        /// Option objects that decide which report sections exist. countPages and GetPage must test
        /// the same flags or the page count and the page order would disagree.
        /// </summary>
        private ScenePaginatorSprinklersOptions _sprinklerOptions;
        private ScenePaginatorSectionsOptions _sectionsOptions;
        private bool _drawEquipmentSummary;
        private ScenePaginatorCostsOptions _costsOptions;
        private ISprinklerRepository _sprinklerRepository;
        private ISprinklerHeadRepository _sprinklerHeadRepository;
        private IValveRepository _valveRepository;
        private IConnectorRepository _connectorRepository;
        private ITubeRepository _tubeRepository;
        private bool _drawDitchesPage;

        /// <summary>
        /// Total pages, fixed by countPages. It is also printed in every footer as the page total.
        /// </summary>
        private int _pageCount;
        /// <summary>
        /// Number of scene sections, taken in countPages. GetPage uses it only when each section
        /// gets its own page.
        /// </summary>
        private int _sectionsCount;

        /// <summary>
        /// Row capacity of one list page and the number of pages the sprinkler list needs. Both
        /// stay zero when the list is not printed.
        /// </summary>
        private int _sprinklerRowsPerPage;
        private int _sprinklerListPages;
        private IList<SprinklerRowItem> _sprinklersItems;
        private IList<SprinklerConnectionSetRowItem> _sprinklerConnectorItems;
        private int _sprinklerListStandardColumnsCount;

        private IList<SectionElementRowItem> _sectionsElementsItems;
        private int _sectionElemsRowsPerPage;
        private int _sectionElemsListPages;
        private double _sectionElemTypeColumnWidth;
        private double _sectionElemStandardColumnWidth;
        private int _sectionElemStandardColumnsCount;

        private IList<EquipmentSummaryRowItem> _equipmentItems;
        private int _equipmentItemsPerPage;
        private int _equipmentItemsListPages;
        private double _equipmentItemsNameColumnWidth;
        private double _equipmentItemsStandardColumnWidth;
        private int _equipmentItemsStandardColumnsCount;
        private string _contractorName;
        private string _description;

        private IList<CostSummaryRowItem> _costItems;
        /// <summary>
        /// Equipment total row created by countTotalCosts. The equipment summary page reuses its
        /// value for the Suma line when it exists.
        /// </summary>
        private CostSummaryRowItem _equipmentCostRowItem;
        private double _costItemsStandardColumnWidth;
        private int _costItemsPerPage;
        private int _costItemsListPages;



        /// <summary>
        /// Every constructor argument is stored before countPages runs, because countPages reads
        /// PageSize, the options and the repositories to size tables and count pages.
        /// </summary>
        public ScenePaginator(Size pageSize, string contractorName, string description, ScenePaginatorSprinklersOptions sprinklerOptions, ScenePaginatorSectionsOptions sectionsOptions, ScenePaginatorCostsOptions costsOptions, bool drawEquipmentSummary, bool drawDitches) {
            // Set first so that the localized strings measured in countPages, such as the footer
            // sample and type names, are in the same culture as the text drawn later.
            Properties.PrintPreview.Culture = System.Globalization.CultureInfo.CurrentCulture;

            _headertypeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
            _normaltypeface = new Typeface("Arial");
            _separatorPen = new Pen(Brushes.Black, 1);

            _headerfontSize = 20;

            _listHeaderFontSize = 16;

            _listSubHeaderFontSize = 14;

            _listItemFontSize = 12;

            _footerFontSize = 10;

            _contractorName = contractorName;
            _description = description;
            PageSize = pageSize;
            _sprinklerOptions = sprinklerOptions;
            _sectionsOptions = sectionsOptions;
            _drawEquipmentSummary = drawEquipmentSummary;
            _drawDitchesPage = drawDitches;
            _costsOptions = costsOptions;

            // Resolved here because countPages, called at the end, already queries them to build
            // the row lists.
            _sprinklerRepository = ServiceLocator.Current.GetInstance<ISprinklerRepository>();
            _sprinklerHeadRepository = ServiceLocator.Current.GetInstance<ISprinklerHeadRepository>();
            _valveRepository = ServiceLocator.Current.GetInstance<IValveRepository>();
            _connectorRepository = ServiceLocator.Current.GetInstance<IConnectorRepository>();
            _tubeRepository = ServiceLocator.Current.GetInstance<ITubeRepository>();

            // Must stay last: it depends on every field set above.
            countPages();
        }

        /// <summary>
        /// Builds a new provider for each plan page, so changing one page's translation cannot move
        /// another page. It copies the meters-per-pixel scale from the designer's provider but uses
        /// its own print scales.
        /// </summary>
        private IDesignerTransformProvider createTransformProvider() {
            var baseTransProvider = ServiceLocator.Current.GetInstance<IDesignerTransformProvider>();
            var transformProvider = new DesignerCanvasTransformProvider();
            transformProvider.PixelToMeterScale = baseTransProvider.PixelToMeterScale;

            // Scales the scene slightly below one centimetre per centimetre so the plan fits
            // inside the page frame.
            double resizeBase = 0.95;

            // Scene-to-visual scale is centimetres to 96-dpi pixels times 0.95. The reverse scale
            // at 229 uses the reciprocal constant with the same factor.
            transformProvider.SceneToVisualScale = new System.Windows.Media.ScaleTransform(DpiToCm * resizeBase, DpiToCm * resizeBase);
            transformProvider.InitialSceneToVisualScale = new System.Windows.Media.ScaleTransform(DpiToCm * resizeBase * 0.56, DpiToCm * resizeBase * 0.56);
            transformProvider.VisualToSceneScale = new System.Windows.Media.ScaleTransform(CmToDpi * resizeBase, CmToDpi * resizeBase);
            return transformProvider;
        }

        /// <summary>
        /// Frame for the main plan page, derived from the designer's own PageVisual, with shadows
        /// turned off for print and the contractor name and description in the info box.
        /// </summary>
        private PageVisual createPageVisual(IDesignerTransformProvider tranformPrivider) {
            var basePageVisual = ServiceLocator.Current.GetInstance<PageVisual>();
            var pageVisual = new PageVisual(tranformPrivider, basePageVisual);
            pageVisual.DrawShadows = false;
            var contractorInfoBox = new ContractorInfoBox(tranformPrivider);
            contractorInfoBox.ContractorName = _contractorName;
            contractorInfoBox.Description = _description;
            pageVisual.PageInfoBox = contractorInfoBox;
            return pageVisual;
        }

        /// <summary>
        /// Frame for the ditches page. It takes only the page size from the designer's PageVisual,
        /// and its info box lists the total ditch length, the price per meter and their product.
        /// </summary>
        private PageVisual createDitchPageVisual(IDesignerTransformProvider tranformPrivider) {
            var templatePageVisual = ServiceLocator.Current.GetInstance<PageVisual>();
            var pageVisual = new PageVisual(tranformPrivider, null);
            pageVisual.PageSize = templatePageVisual.PageSize;
            pageVisual.DrawShadows = false;
            var scene = ServiceLocator.Current.GetInstance<IScene>();
            double totalDitchLength = 0.0;
            // Adds up the length of each ditch's point path. With no ditches the total stays 0, so
            // the cost line reads zero.
            foreach (var ditch in scene.Ditches)
                totalDitchLength += Utils.PathLength(ditch.Points);

            // Length times price, for example 25 m at 10.00 per meter gives 250.00 as the third
            // line.
            var infoBox = new CustomTextInfoBox(tranformPrivider, new string[] { 
                string.Format(Properties.PrintPreview.CalkowitaDlugoscWykopow, totalDitchLength),
                string.Format(Properties.PrintPreview.CenaZa1mWykopu, scene.SceneAccounting.DitchPricePerMeter),
                string.Format(Properties.PrintPreview.CalkowityKosztWykopu, totalDitchLength * scene.SceneAccounting.DitchPricePerMeter)
            });

            pageVisual.PageInfoBox = infoBox;
            return pageVisual;
        }

        /// <summary>
        /// Frame for a single section's page, labelled with that section's name. sectionIndex comes
        /// from GetPage and must be below scene.Sections.Count.
        /// </summary>
        private PageVisual createSectionPageVisual(IDesignerTransformProvider tranformPrivider, int sectionIndex) {
            var templatePageVisual = ServiceLocator.Current.GetInstance<PageVisual>();
            var pageVisual = new PageVisual(tranformPrivider, null);
            pageVisual.PageSize = templatePageVisual.PageSize;
            pageVisual.DrawShadows = false;
            var scene = ServiceLocator.Current.GetInstance<IScene>();
            var section = scene.Sections[sectionIndex];

            var infoBox = new CustomTextInfoBox(tranformPrivider, new string[] { 
                Properties.PrintPreview.Nazwa + ": " + section.Name,
            });

            pageVisual.PageInfoBox = infoBox;
            return pageVisual;
        }

        /// <summary>
        /// Builds the scene layers for the main plan. Sections are added only when sections are
        /// drawn and not split into their own pages, so they are not drawn twice.
        /// </summary>
        private SceneVisual createSceneVisual(IDesignerTransformProvider tranformPrivider, Rect pageVisualRect) {
            var layerManager = ServiceLocator.Current.GetInstance<ILayerManager>();
            var scene = ServiceLocator.Current.GetInstance<IScene>();
            var sceneVisual = new SceneVisual(tranformPrivider, layerManager);
            // Counter shared with the lambda, which increments it on every factory call. Labels
            // therefore follow the order in which CreateVisuals invokes the factory, and the
            // sprinkler list also numbers rows from 1 in scene.Sprinklers order.
            int sprinklerIndex = 0;
            sceneVisual.CreateVisuals<SprinklerVisual, ISprinkler>(scene.Sprinklers, src => {
                var sprinkler = this._sprinklerRepository.GetById(src.SprinklerId);
                var head = this._sprinklerHeadRepository.GetById(src.SprinklerHeadId);
                string text = this._sprinklerOptions.DrawSprinklersText ? string.Format("{0}", sprinklerIndex + 1) : null;
                sprinklerIndex++;
                return new SprinklerVisual(src, this._sprinklerOptions.FillSprinklers, text, pageVisualRect);
            });
            sceneVisual.CreateVisuals<ObstacleVisual, IObstacle>(scene.Obstacles, src => new ObstacleVisual(src));
            sceneVisual.CreateVisuals<DrippingLineVisual, IDrippingLine>(scene.DrippingLines, src => new DrippingLineVisual(src));
            sceneVisual.CreateVisuals<FlowerBedVisual, IFlowerBed>(scene.FlowerBeds, src => new FlowerBedVisual(src));
            sceneVisual.CreateVisuals<ParcelVisual, IParcel>(scene.Parcels, src => new ParcelVisual(src));
            // In per-section mode these visuals appear only on the section pages built by
            // createSectionSceneVisual.
            if (this._sectionsOptions.DrawSections && !this._sectionsOptions.DrawSectionPerPage) {
                sceneVisual.CreateVisuals<SectionVisual, ISection>(scene.Sections, src => new SectionVisual(src, this._sectionsOptions.DrawSectionsDescriptions));
            }
            sceneVisual.CreateVisuals<ValveBoxVisual, IValveBox>(scene.ValveBoxes, src => new ValveBoxVisual(src));
            return sceneVisual;
        }

        /// <summary>
        /// The ditches plan shows only parcels, ditches and obstacles, so the trenches stand out on
        /// their own.
        /// </summary>
        private SceneVisual createDitchSceneVisual(IDesignerTransformProvider tranformPrivider) {
            var layerManager = ServiceLocator.Current.GetInstance<ILayerManager>();
            var scene = ServiceLocator.Current.GetInstance<IScene>();
            var sceneVisual = new SceneVisual(tranformPrivider, layerManager);
            sceneVisual.CreateVisuals<ParcelVisual, IParcel>(scene.Parcels, src => new ParcelVisual(src));
            sceneVisual.CreateVisuals<DitchVisual, IDitch>(scene.Ditches, src => new DitchVisual(src));
            sceneVisual.CreateVisuals<ObstacleVisual, IObstacle>(scene.Obstacles, src => new ObstacleVisual(src));
            return sceneVisual;
        }

        /// <summary>
        /// Shows parcels, obstacles and valve boxes plus only the section at sectionIndex, wrapped
        /// in a one-element array so the same CreateVisuals path can be used.
        /// </summary>
        private SceneVisual createSectionSceneVisual(IDesignerTransformProvider tranformPrivider, int sectionIndex) {
            var layerManager = ServiceLocator.Current.GetInstance<ILayerManager>();
            var scene = ServiceLocator.Current.GetInstance<IScene>();
            var sceneVisual = new SceneVisual(tranformPrivider, layerManager);
            sceneVisual.CreateVisuals<ParcelVisual, IParcel>(scene.Parcels, src => new ParcelVisual(src));
            sceneVisual.CreateVisuals<ObstacleVisual, IObstacle>(scene.Obstacles, src => new ObstacleVisual(src));
            var section = scene.Sections[sectionIndex];
            sceneVisual.CreateVisuals<SectionVisual, ISection>(new[] { section }, src => new SectionVisual(src, this._sectionsOptions.DrawSectionsDescriptions));
            sceneVisual.CreateVisuals<ValveBoxVisual, IValveBox>(scene.ValveBoxes, src => new ValveBoxVisual(src));
            return sceneVisual;
        }


        /// <summary>
        /// Shared last step for every plan page. It centres the page frame on the paper, stacks
        /// frame, scene and footer in one panel and wraps them as a DocumentPage.
        /// </summary>
        private DocumentPage createDocumentFromScene(int pageIdx, IDesignerTransformProvider transformProvider, PageVisual pageVisual, SceneVisual sceneVisual) {

            Rect pageRect = pageVisual.SceneBoundRect;
            // Centres the frame: for a 794 px wide paper and a 700 px wide frame, translateX is
            // (794 - 700) / 2 = 47.
            double translateX = (PageSize.Width - pageRect.Width) / 2;
            double translateY = (PageSize.Height - pageRect.Height) / 2;
            transformProvider.SceneToVisualTranslation = new System.Windows.Media.TranslateTransform(translateX, translateY);
            // Raises the provider's translation-changed notification after the new offset is
            // assigned, before the visuals are placed on the page.
            transformProvider.InvokeSceneTranslationChanged();


            // Order of AddVisual sets z-order: frame at the bottom, scene on top of it, footer
            // last.
            var grPage = new DummyPanel();
            grPage.AddVisual(pageVisual);
            grPage.AddVisual(sceneVisual);

            // The footer is drawn into its own DrawingVisual so it sits in page coordinates and is
            // not affected by the scene transform.
            var dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen()) {
                drawPageFooter(dc, pageIdx);
            }
            grPage.AddVisual(dv);

            // Bleed box and content box are both the whole page.
            var page = new DocumentPage(grPage, PageSize, new Rect(PageSize), new Rect(PageSize));

            return page;
        }


        /// <summary>
        /// Page 0 of the document. The frame's scene rectangle is passed to the sprinkler visuals
        /// before the page is centred.
        /// </summary>
        private DocumentPage createScenePage(int pageIdx) {
            var transformProvider = createTransformProvider();
            var pageVisual = createPageVisual(transformProvider);
            var pageRect = pageVisual.SceneBoundRect;
            var sceneVisual = createSceneVisual(transformProvider, pageRect);

            return createDocumentFromScene(pageIdx, transformProvider, pageVisual, sceneVisual);
        }

        private DocumentPage createDitchesPage(int pageIdx) {
            var transformProvider = createTransformProvider();
            var pageVisual = createDitchPageVisual(transformProvider);
            var sceneVisual = createDitchSceneVisual(transformProvider);
            return createDocumentFromScene(pageIdx, transformProvider, pageVisual, sceneVisual);
        }

        private DocumentPage createSectionPage(int pageIdx, int sectionIdx) {
            var transformProvider = createTransformProvider();
            var pageVisual = createSectionPageVisual(transformProvider, sectionIdx);
            var sceneVisual = createSectionSceneVisual(transformProvider, sectionIdx);
            return createDocumentFromScene(pageIdx, transformProvider, pageVisual, sceneVisual);
        }

        /// <summary>
        /// Rebuilds both sprinkler lists from the scene and returns the sprinkler count. The list
        /// page and countEquipmentItems read the lists it leaves behind.
        /// </summary>
        private int countSprinklers(IScene scene) {
            SprinklerTypeToStringConverter sprinklerTypeConverter = new SprinklerTypeToStringConverter();
            _sprinklersItems = new List<SprinklerRowItem>();
            _sprinklerConnectorItems = new List<SprinklerConnectionSetRowItem>();
            foreach (var sprinkler in scene.Sprinklers) {
                Sprinkler baseSprinkler = _sprinklerRepository.GetById(sprinkler.SprinklerId);
                SprinklerHead baseHead = _sprinklerHeadRepository.GetById(sprinkler.SprinklerHeadId);
                // Localized type label, the same text the type column width in countPages was
                // measured against.
                string sprinklerType = (string)sprinklerTypeConverter.Convert(sprinkler.SprinklerType, typeof(string), null, CultureInfo.CurrentCulture);

                // Each missing catalogue record falls back to empty text, zero and Guid.Empty. All
                // sprinklers with an unknown model therefore share one Guid.Empty group in the
                // equipment summary.
                _sprinklersItems.Add(new SprinklerRowItem() {
                    SprinklerAngle = sprinkler.Angle,
                    HeaderName = baseHead != null ? baseHead.Name : "",
                    HeaderProducer = baseHead != null && baseHead.Producer != null ? baseHead.Producer.Name : "",
                    SprinklerRange = sprinkler.Radius,
                    HeaderAngle = baseHead != null ? baseHead.Angle : 0,
                    HeaderRange = baseHead != null ? baseHead.Range : 0,
                    SprinklerName = baseSprinkler != null ? baseSprinkler.Name : "",
                    SprinklerProducer = baseSprinkler != null && baseSprinkler.Producer != null ? baseSprinkler.Producer.Name : "",
                    SprinklerType = sprinklerType,
                    SprinklerId = baseSprinkler != null ? baseSprinkler.Id : Guid.Empty,
                    HeadId = baseHead != null ? baseHead.Id : Guid.Empty,
                    SprinklerPrice = baseSprinkler != null ? baseSprinkler.Price : 0,
                    HeadPrice = baseHead != null ? baseHead.Price : 0,
                    SprinklerConnectorSizeName = baseSprinkler != null ? Utils.GetConnectorSizeName(baseSprinkler.ConnectorSize) : "",
                });

                // Connectors not found in the repository are left out. Others are added once per
                // occurrence in the set.
                if (sprinkler.ConnectionSet != null) {
                    foreach (Guid connectorId in sprinkler.ConnectionSet.ConnectorsList) {
                        Connector connector = _connectorRepository.GetById(connectorId);
                        if (connector != null) {
                            var sprinklerConnItem = new SprinklerConnectionSetRowItem() {
                                ConnectorId = connector.Id,
                                ConnectorName = connector.Name,
                                ConnectorPrice = connector.Price,
                                ConnectorProducer = connector.Producer != null ? connector.Producer.Name : "",
                                ConnectorSizeName = Utils.GetConnectorSizeName(connector.ConnectorSize),
                                ConnectorTypeName = Utils.GetConnectorTypeName(connector.ConnectorType),
                                TubeInDiameter = (int)connector.TubeInDiameter,
                                TubeOutDiameter = (int)connector.TubeOutDiameter,
                            };
                            _sprinklerConnectorItems.Add(sprinklerConnItem);
                        }
                    }

                }
            }
            return _sprinklersItems.Count;
        }

        /// <summary>
        /// Rebuilds the section element rows and returns their count. Tubes and connectors are
        /// added section by section in segment and node order, and all valves are appended at the
        /// end.
        /// </summary>
        private int countSectionElements(IScene scene) {
            _sectionsElementsItems = new List<SectionElementRowItem>();
            // Valve nodes are tallied per valve id across all sections instead of being added as
            // they are met.
            Dictionary<Guid, int> valvesCount = new Dictionary<Guid, int>();
            foreach (var section in scene.Sections) {
                var segments = section.GetAllSegments();
                foreach (var segment in segments) {
                    double length = segment.Length;
                    Tube tube = _tubeRepository.GetById(segment.TubeId);

                    // One row per segment with its measured length. An unknown tube gets the
                    // Nieznany label, no diameter and price 0.
                    _sectionsElementsItems.Add(new TubeElementRowItem() {
                        ElementNumber = segment.SegmentNumber,
                        ConnectorSizeName = null,
                        ElementName = tube != null ? tube.Name : Properties.PrintPreview.Nieznany,
                        ElementProducer = tube != null && tube.Producer != null ? tube.Producer.Name : "",
                        ElementTypeName = Properties.PrintPreview.Rura,
                        TubeDiameter = tube != null ? (int?)tube.Diameter : (int?)null,
                        ElementId = tube != null ? tube.Id : Guid.Empty,
                        ElementPrice = tube != null ? tube.PricePerMeter : 0,
                        TubeLength = length
                    });
                }
                // Only Connector and Valve nodes produce rows; other node types are skipped.
                var nodes = section.GetAllNodes();
                foreach (var node in nodes) {
                    if (node.SectionNodeType == SectionNodeType.Connector) {
                        Connector connector = _connectorRepository.GetById(node.ConnectorId);
                        _sectionsElementsItems.Add(new SectionElementRowItem() {
                            ElementNumber = node.NodeNumber,
                            ConnectorSizeName = connector != null ? Utils.GetConnectorSizeName(connector.ConnectorSize) : Properties.PrintPreview.Nieznany,
                            ElementName = connector != null ? connector.Name : Properties.PrintPreview.Nieznany,
                            ElementProducer = connector != null && connector.Producer != null ? connector.Producer.Name : "",
                            ElementTypeName = connector != null ? Utils.GetConnectorTypeName(connector.ConnectorType) : Properties.PrintPreview.Nieznany,
                            TubeDiameter = connector != null ? (int?)connector.TubeInDiameter : (int?)null,
                            ElementId = connector != null ? connector.Id : Guid.Empty,
                            ElementPrice = connector != null ? connector.Price : 0,
                        });
                    } else if (node.SectionNodeType == SectionNodeType.Valve) {
                        // Example: three valve nodes with id A and one with Guid.Empty give A → 3
                        // and Guid.Empty → 1.
                        if (!valvesCount.ContainsKey(node.ConnectorId)) {
                            valvesCount[node.ConnectorId] = 1;
                        } else {
                            valvesCount[node.ConnectorId]++;
                        }
                    }
                }
            }

            // Guid.Empty tallies are dropped, so valve nodes without a valve id give no rows. In
            // the example above A gives three rows.
            foreach (var kvp in valvesCount) {
                if (kvp.Key == Guid.Empty)
                    continue;
                Valve valve = _valveRepository.GetById(kvp.Key);
                // Expands the tally back into one row per valve, each with ElementNumber -1 so the
                // list numbers them by position.
                for (int i = 0; i < kvp.Value; i++) {
                    _sectionsElementsItems.Add(new SectionElementRowItem() {
                        ElementNumber = -1,
                        ConnectorSizeName = null,
                        ElementName = valve != null ? valve.Name : Properties.PrintPreview.Nieznany,
                        ElementProducer = valve != null && valve.Producer != null ? valve.Producer.Name : "",
                        ElementTypeName = Properties.PrintPreview.Elektrozawór,
                        TubeDiameter = null,
                        ElementId = valve != null ? valve.Id : Guid.Empty,
                        ElementPrice = valve != null ? valve.Price : 0
                    });
                }
            }
            return _sectionsElementsItems.Count;
        }

        /// <summary>
        /// Aggregates sprinklers, heads, sprinkler connectors and section elements into summary
        /// rows, one per distinct catalogue item. It returns one more than the row count to reserve
        /// space for the total row drawn after the last item.
        /// </summary>
        private int countEquipmentItems(IScene scene) {
            _equipmentItems = new List<EquipmentSummaryRowItem>();

            // Builds the sprinkler lists if countPages did not, for example when the sprinkler
            // list is not printed. Rebuilding on an empty result is harmless because
            // countSprinklers starts from new lists.
            if (_sprinklersItems == null || _sprinklersItems.Count == 0)
                countSprinklers(scene);
            if (_sprinklersItems != null && _sprinklersItems.Count > 0) {
                // Name, producer, size and price come from the first sprinkler of each group.
                // Example: five sprinklers sharing one SprinklerId give one row with count 5.
                var sprinklersforSimilarity = from el in _sprinklersItems
                                              group el by el.SprinklerId;
                foreach (var similarSprinklers in sprinklersforSimilarity) {
                    var sprinkler = similarSprinklers.First();

                    var rowItem = new EquipmentSummaryRowItem() {
                        EquipmentCount = similarSprinklers.Count(),
                        EquipmentName = string.Format("{0} - {1}", sprinkler.SprinklerName, sprinkler.SprinklerType),
                        EquipmentProducer = sprinkler.SprinklerProducer,
                        EquipmentSpecification = sprinkler.SprinklerConnectorSizeName,
                        PricePerPiece = sprinkler.SprinklerPrice,

                        CountDimension = Properties.PrintPreview.Szt
                    };
                    _equipmentItems.Add(rowItem);
                }

                // Heads are grouped separately from sprinkler bodies, so one scene sprinkler adds
                // to both a sprinkler row and a head row.
                var sprinklerHeadsforSimilarity = from el in _sprinklersItems
                                                  group el by el.HeadId;
                foreach (var similarHeads in sprinklerHeadsforSimilarity) {
                    var sprinklerHead = similarHeads.First();

                    var rowItem = new EquipmentSummaryRowItem() {
                        EquipmentCount = similarHeads.Count(),
                        EquipmentName = string.Format("{0} - {1}", sprinklerHead.HeaderName, Properties.PrintPreview.Głowica),
                        EquipmentProducer = sprinklerHead.HeaderProducer,
                        EquipmentSpecification = string.Format("{0}° / {1} m", sprinklerHead.HeaderAngle, sprinklerHead.HeaderRange),
                        PricePerPiece = sprinklerHead.HeadPrice,

                        CountDimension = Properties.PrintPreview.Szt
                    };
                    _equipmentItems.Add(rowItem);
                }

                // Connector specification reads inner diameter, outer diameter and size, with "-"
                // for each missing part.
                var sprinklerConnsforSimilarity = from el in _sprinklerConnectorItems
                                                  group el by el.ConnectorId;
                foreach (var similarConns in sprinklerConnsforSimilarity) {
                    var sprinklerConn = similarConns.First();

                    var rowItem = new EquipmentSummaryRowItem() {
                        EquipmentCount = similarConns.Count(),
                        EquipmentName = string.Format("{0} - {1}", sprinklerConn.ConnectorName, sprinklerConn.ConnectorTypeName),
                        EquipmentProducer = sprinklerConn.ConnectorProducer,
                        EquipmentSpecification = string.Format("{0} -> {1} / {2}", sprinklerConn.TubeInDiameter == null ? "-" : sprinklerConn.TubeInDiameter.Value.ToString(), sprinklerConn.TubeOutDiameter == null ? "-" : sprinklerConn.TubeOutDiameter.Value.ToString(), string.IsNullOrEmpty(sprinklerConn.ConnectorSizeName) ? "-" : sprinklerConn.ConnectorSizeName),
                        PricePerPiece = sprinklerConn.ConnectorPrice,

                        CountDimension = Properties.PrintPreview.Szt
                    };
                    _equipmentItems.Add(rowItem);
                }
            }
            // Same lazy build as for sprinklers, so the summary does not depend on the section
            // list option.
            if (_sectionsElementsItems == null || _sectionsElementsItems.Count == 0)
                countSectionElements(scene);

            if (_sectionsElementsItems != null && _sectionsElementsItems.Count > 0) {
                // Groups first by type label and then by id, so the same id under two labels gives
                // two rows, and unknown items (Guid.Empty) merge into one row per label.
                var sectionElementsforSimilarity = from el in _sectionsElementsItems
                                                   group el by el.ElementTypeName;
                foreach (var similarTypeElements in sectionElementsforSimilarity) {
                    var similarIdForTypeItems = from el in similarTypeElements
                                                group el by el.ElementId;
                    foreach (var similarItems in similarIdForTypeItems) {
                        EquipmentSummaryRowItem rowItem = new EquipmentSummaryRowItem();
                        var sectionElement = similarItems.First();
                        int similarCount = similarItems.Count();
                        rowItem.EquipmentName = string.Format("{0} - {1}", sectionElement.ElementName, sectionElement.ElementTypeName);
                        rowItem.EquipmentProducer = sectionElement.ElementProducer;
                        rowItem.PricePerPiece = sectionElement.ElementPrice;
                        rowItem.EquipmentSpecification = string.Format("{0} / {1}", sectionElement.TubeDiameter == null ? "-" : sectionElement.TubeDiameter.Value.ToString(), string.IsNullOrEmpty(sectionElement.ConnectorSizeName) ? "-" : sectionElement.ConnectorSizeName);
                        // Tubes are counted in whole meters, rounded up over the summed lengths:
                        // segments of 3.2 m and 4.5 m give ceil(7.7) = 8 m.
                        if (sectionElement is TubeElementRowItem) {
                            double totalLength = similarItems.Sum(el => ((TubeElementRowItem)el).TubeLength);
                            rowItem.EquipmentCount = (int)Math.Ceiling(totalLength);
                            rowItem.CountDimension = "m";
                        } else {
                            rowItem.EquipmentCount = similarCount;
                            rowItem.CountDimension = Properties.PrintPreview.Szt;
                        }

                        _equipmentItems.Add(rowItem);
                    }

                }
            }

            // The +1 is the reserved total line. With 40 rows and 20 rows per page it gives
            // ceil(41 / 20) = 3 pages.
            return _equipmentItems.Count + 1;
        }

        /// <summary>
        /// Builds the cost page rows: equipment total, ditch cost, assembly cost and their sum, and
        /// returns the row count, 4.
        /// </summary>
        private int countTotalCosts(IScene scene) {
            _costItems = new List<CostSummaryRowItem>();

            // Equipment rows are needed for the first total even when the equipment summary page
            // is off.
            if (_equipmentItems == null || _equipmentItems.Count == 0)
                countEquipmentItems(scene);

            _equipmentCostRowItem = new CostSummaryRowItem();
            _equipmentCostRowItem.CostName = Properties.PrintPreview.SumarycznyKosztCalegoOsprzetu;
            // Sum of every summary line's TotalCost. The equipment page also shows this value as
            // its total.
            _equipmentCostRowItem.CostValue = _equipmentItems.Sum(el => el.TotalCost);
            _costItems.Add(_equipmentCostRowItem);

            double ditchLength = 0.0;
            foreach (var ditch in scene.Ditches)
                ditchLength += Utils.PathLength(ditch.Points);

            _costItems.Add(new CostSummaryRowItem() { CostName = Properties.PrintPreview.KosztWykopow, CostValue = ditchLength * scene.SceneAccounting.DitchPricePerMeter });
            _costItems.Add(new CostSummaryRowItem() { CostName = Properties.PrintPreview.Kosztmontażu, CostValue = _costsOptions.AssemblyCost });

            // Summed before the Suma row is added, so the total is not counted twice: 1200 + 250 +
            // 500 gives 1950.
            var totalCost = _costItems.Sum(el => el.CostValue);
            _costItems.Add(new CostSummaryRowItem() { CostName = Properties.PrintPreview.Suma + ":", CostValue = totalCost });
            return _costItems.Count;
        }


        /// <summary>
        /// Fixes everything GetPage relies on: the page total, the metrics for each font size, the
        /// column widths and, for each enabled list, its rows and its page count. The page
        /// additions here and the ranges tested in GetPage must cover the same sections.
        /// </summary>
        private void countPages() {
            _pageCount = 1; //scene

            if (_drawDitchesPage)
                _pageCount++; // ditches

            //zlicz sekcje
            var scene = ServiceLocator.Current.GetInstance<IScene>();

            // Each section adds one page only in per-section mode.
            if (_sectionsOptions.DrawSections && _sectionsOptions.DrawSectionPerPage)
                this._pageCount += scene.Sections.Count;
            this._sectionsCount = scene.Sections.Count;


            //obliczanie wymiarów drukowanej listy zraszaczy

            //nagłówek (pierwszy wiersz) oblicz wysokość napisu
            _headerHeight = getTextHeight(TestText, _headertypeface, _headerfontSize);
            // Row heights for list headers, sub-headers and items. These are used both to advance
            // the drawing cursor and to compute rows per page.
            _listHeaderHeight = getTextHeight(TestText, _normaltypeface, _listHeaderFontSize);
            _listSubHeaderHeight = getTextHeight(TestText, _normaltypeface, _listSubHeaderFontSize);
            _listItemHeight = getTextHeight(TestText, _normaltypeface, _listItemFontSize);

            // Row-number column is as wide as four digits.
            _rowNumberColumnWidth = getTextWidth("9999", _normaltypeface, _listItemFontSize);

            // Footer sample text fixes the footer box's height and width; see _footerWidth.
            _footerHeight = getTextHeight(Properties.PrintPreview.Strona999, _normaltypeface, _footerFontSize);
            _footerWidth = getTextWidth(Properties.PrintPreview.Strona999, _normaltypeface, _footerFontSize);

            //liczba kolumn przy liście zraszaczy
            //Nb | Rodzaj   | Zraszacz                    | Główica 
            //Nb | Rodzaj   | Nazwa     | Producent       | Nazwa    | Producent | Kąt  | Zasięg
            SprinklerTypeToStringConverter converter = new SprinklerTypeToStringConverter();
            // Type column is as wide as the widest localized label of any SprinklerType value, so
            // no type is trimmed.
            var sprinklerTypes = (SprinklerType[])Enum.GetValues(typeof(SprinklerType));
            _sprinklerTypeColumnWidth = 0;
            foreach (var sType in sprinklerTypes) {
                _sprinklerTypeColumnWidth = Math.Max(getTextWidth((string)converter.Convert(sType, typeof(string), null, CultureInfo.CurrentCulture), _normaltypeface, _listItemFontSize), _sprinklerTypeColumnWidth);
            }

            // Six equal columns: two for the sprinkler (name, producer) and four for the head
            // (name, producer, angle, range).
            _sprinklerListStandardColumnsCount = 6;
            //odejmuję tytuły wierszy (numery wierszy itd)
            double leftMargin = 2 * HeaderLeftRightMargin; //odstępy od krawędzi strony
            // Width taken by the number and type columns, each with its gap. The rest of the page
            // width, after both side margins, is split among the standard columns.
            double reservedWidth = (_rowNumberColumnWidth + DefaultMargin) + _sprinklerTypeColumnWidth + DefaultMargin;
            double columnsWidth = PageSize.Width - (leftMargin + reservedWidth);

            // Each column also gives up one DefaultMargin for the gap after it. Example: 681.6 px
            // left over gives 681.6 / 6 - 7.488 ≈ 106.1 px.
            this._sprinklerStandardColumnWidth = columnsWidth / _sprinklerListStandardColumnsCount - DefaultMargin;

            // Vertical space above the first row: top margin, page title, the gaps around the
            // separator, list header and sub-header. It mirrors the cursor moves in the list page
            // builders.
            double resvedHeight = HeaderTopBottomMargin + _headerHeight + 2 * DefaultMargin + _listHeaderHeight + DefaultMargin + _listSubHeaderHeight + DefaultMargin;   //marginesy gorny itd..
            double footerHeight = HeaderTopBottomMargin + _footerHeight + 2 * DefaultMargin; //marginesy dolny itd..

            // Height left for rows between the header block and the footer block. All list
            // sections share it.
            double tableHeight = PageSize.Height - (footerHeight + resvedHeight);

            // Each row takes one item line plus a gap.
            double saveSpaceForItem = _listItemHeight + DefaultMargin;

            if (_sprinklerOptions.PrintSprinklersList) {
                var sprinklerCount = countSprinklers(scene);
                // Whole rows only. For example a 900 px table with 21.5 px rows holds 41 rows, and
                // 100 sprinklers then need ceil(100 / 41) = 3 pages. An empty list gives 0 pages.
                this._sprinklerRowsPerPage = (int)(tableHeight / saveSpaceForItem);
                this._sprinklerListPages = (int)Math.Ceiling(((double)sprinklerCount) / _sprinklerRowsPerPage);
                this._pageCount += _sprinklerListPages;
            }

            // Type column width for section elements is the widest connector type name. The valve
            // and tube labels used in that column are not measured here.
            var connTypes = (ConnectorType[])Enum.GetValues(typeof(ConnectorType));
            _sectionElemTypeColumnWidth = 0;
            foreach (var connType in connTypes) {
                _sectionElemTypeColumnWidth = Math.Max(getTextWidth(Utils.GetConnectorTypeName(connType), _normaltypeface, _listItemFontSize), _sectionElemTypeColumnWidth);
            }

            // Four equal columns follow number and type: name, producer, tube diameter and
            // connector size.
            _sectionElemStandardColumnsCount = 4;
            //odejmuję tytuły wierszy (numery wierszy itd)
            reservedWidth = (_rowNumberColumnWidth + DefaultMargin) + _sectionElemTypeColumnWidth + DefaultMargin;
            columnsWidth = PageSize.Width - (leftMargin + reservedWidth);

            this._sectionElemStandardColumnWidth = columnsWidth / _sectionElemStandardColumnsCount - DefaultMargin;

            if (_sectionsOptions.PrintSectionElementsList) {
                var elemsCount = countSectionElements(scene);
                this._sectionElemsRowsPerPage = (int)(tableHeight / saveSpaceForItem);
                this._sectionElemsListPages = (int)Math.Ceiling(((double)elemsCount) / _sectionElemsRowsPerPage);
                this._pageCount += _sectionElemsListPages;
            }

            //Zestawienie elementów
            //Nb | Nazwa | Producent | Specyfikacja | Cena/szt | Ilość | Suma
            _equipmentItemsStandardColumnsCount = 6;
            //odejmuję tytuły wierszy (numery wierszy itd)
            reservedWidth = (_rowNumberColumnWidth + DefaultMargin);
            columnsWidth = PageSize.Width - (leftMargin + reservedWidth);

            // First pass: six equal shares of the width after the number column. The name column
            // takes two shares, for example (681.6 / 6 - 7.488) × 2 ≈ 212.2 px.
            this._equipmentItemsStandardColumnWidth = columnsWidth / _equipmentItemsStandardColumnsCount - DefaultMargin;
            this._equipmentItemsNameColumnWidth = this._equipmentItemsStandardColumnWidth * 2;

            // Second pass: the five remaining columns split what is left after number and name. In
            // the same example (794 - 74.9 - 257.2) / 5 - 7.488 ≈ 84.9 px.
            _equipmentItemsStandardColumnsCount = 5;
            //odejmuję tytuły wierszy (numery wierszy itd)
            reservedWidth = (_rowNumberColumnWidth + DefaultMargin) + _equipmentItemsNameColumnWidth + DefaultMargin;
            columnsWidth = PageSize.Width - (leftMargin + reservedWidth);

            this._equipmentItemsStandardColumnWidth = columnsWidth / _equipmentItemsStandardColumnsCount - DefaultMargin;

            // Must run after the sprinkler and section counts: countEquipmentItems reuses their
            // lists when they are already filled.
            if (_drawEquipmentSummary) {
                var itemsCount = countEquipmentItems(scene);
                this._equipmentItemsPerPage = (int)(tableHeight / saveSpaceForItem);
                this._equipmentItemsListPages = (int)Math.Ceiling(((double)itemsCount) / _equipmentItemsPerPage);
                this._pageCount += _equipmentItemsListPages;
            }

            // Cost rows are drawn in the header typeface, so capacity is based on header line
            // height, not item height.
            if (_costsOptions.PrintTotalCosts) {

                var costCount = countTotalCosts(scene);

                // Label column width is the widest cost name, so every amount starts at the same
                // X.
                this._costItemsStandardColumnWidth = _costItems.Max(el => getTextWidth(el.CostName, _headertypeface, _headerHeight));

                this._costItemsPerPage = (int)(tableHeight / (_headerHeight + DefaultMargin));

                this._costItemsListPages = (int)Math.Ceiling(((double)costCount) / _costItemsPerPage);
                this._pageCount += _costItemsListPages;
            }
        }

        /// <summary>
        /// Both helpers lay out the text once with the current culture and read only its size;
        /// nothing is drawn.
        /// </summary>
        private double getTextHeight(string text, Typeface tf, double fontSize) {
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, fontSize, Brushes.Black);
            return ft.Height;
        }

        private double getTextWidth(string text, Typeface tf, double fontSize) {
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, fontSize, Brushes.Black);
            return ft.Width;
        }

        /// <summary>
        /// Returns the Y just below the drawn line, which callers use to place the separator.
        /// </summary>
        private double drawHeaderText(DrawingContext dc, string text, Point pt) {
            FormattedText ftHeader = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _headertypeface, _headerfontSize, Brushes.Black);
            dc.DrawText(ftHeader, pt);
            return pt.Y + ftHeader.Height;
        }
        private void drawListHeaderText(DrawingContext dc, string text, Point pt) {
            FormattedText ftHeader = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _normaltypeface, _listHeaderFontSize, Brushes.Black);
            dc.DrawText(ftHeader, pt);
        }
        private void drawListSubHeaderText(DrawingContext dc, string text, Point pt) {
            FormattedText ftHeader = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _normaltypeface, _listSubHeaderFontSize, Brushes.Black);
            dc.DrawText(ftHeader, pt);
        }

        /// <summary>
        /// With a positive maxWidth the text is held to one line of that width and cut with an
        /// ellipsis, so long names cannot spill into the next column. A non-positive width draws it
        /// unclipped.
        /// </summary>
        private void drawListItemText(DrawingContext dc, string text, double maxWidth, Point pt, bool bold) {
            FormattedText ftItem = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, bold ? _headertypeface : _normaltypeface, _listItemFontSize, Brushes.Black);
            if (maxWidth > 0) {
                ftItem.MaxTextWidth = maxWidth;
                ftItem.MaxTextHeight = _listItemHeight;
                ftItem.Trimming = TextTrimming.CharacterEllipsis;
            }
            dc.DrawText(ftItem, pt);
        }

        private void drawListItemText(DrawingContext dc, string text, double maxWidth, Point pt) {
            drawListItemText(dc, text, maxWidth, pt, false);
        }
        private void drawListItemText(DrawingContext dc, string text, Point pt) {
            drawListItemText(dc, text, -1, pt, false);
        }

        /// <summary>
        /// Full-width rule between the left and right page margins.
        /// </summary>
        private void drawSeparator(DrawingContext dc, double y) {
            
            dc.DrawLine(_separatorPen, new Point(HeaderLeftRightMargin, y), new Point(PageSize.Width - HeaderLeftRightMargin, y));
        }

        /// <summary>
        /// Two-row header. The top row has the number, the type, Zraszacz over the next two columns
        /// and Głowica over the four after them. The second row labels the six standard columns
        /// from the first standard column onwards. Returns the Y where the first data row starts.
        /// </summary>
        private double drawSprinklerListHeader(DrawingContext dc, Point pt) {
            drawListHeaderText(dc, Properties.PrintPreview.Nb, pt);
            pt.X += _rowNumberColumnWidth + DefaultMargin;
            drawListHeaderText(dc, Properties.PrintPreview.Typ, pt);
            pt.X += _sprinklerTypeColumnWidth + DefaultMargin;
            double tmpX = pt.X;
            drawListHeaderText(dc, Properties.PrintPreview.Zraszacz, pt);
            // Skips the two sprinkler columns so that Głowica starts over the head's name column.
            pt.X += 2 * _sprinklerStandardColumnWidth + 2 * DefaultMargin;
            drawListHeaderText(dc, Properties.PrintPreview.Głowica, pt);

            pt.X += 4 * _sprinklerStandardColumnWidth + 4 * DefaultMargin;

            // Resets X to the first standard column for the sub-header row.
            pt.X = tmpX;
            pt.Y += _listHeaderHeight + DefaultMargin;
            drawListSubHeaderText(dc, Properties.PrintPreview.Nazwa, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;
            drawListSubHeaderText(dc, Properties.PrintPreview.Producent, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;
            drawListSubHeaderText(dc, Properties.PrintPreview.Nazwa, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;
            drawListSubHeaderText(dc, Properties.PrintPreview.Producent, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;
            drawListSubHeaderText(dc, Properties.PrintPreview.Kąt, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;
            drawListSubHeaderText(dc, Properties.PrintPreview.Zasięg, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;

            // Rule under the sub-header row, across the whole page width.
            drawSeparator(dc, pt.Y + _listSubHeaderHeight);

            return pt.Y + _listSubHeaderHeight + DefaultMargin;
        }

        /// <summary>
        /// The second row is not reset to the left; it continues past Producent, so the Rura and
        /// Złącze labels sit one line lower above the tube-diameter and connector-size columns.
        /// </summary>
        private double drawSectionsListHeader(DrawingContext dc, Point pt) {
            drawListHeaderText(dc, Properties.PrintPreview.Nb, pt);
            pt.X += _rowNumberColumnWidth + DefaultMargin;
            drawListHeaderText(dc, Properties.PrintPreview.Typ, pt);
            pt.X += _sectionElemTypeColumnWidth + DefaultMargin;
            drawListHeaderText(dc, Properties.PrintPreview.Nazwa, pt);
            pt.X += _sectionElemStandardColumnWidth + DefaultMargin;
            drawListHeaderText(dc, Properties.PrintPreview.Producent, pt);
            pt.X += _sectionElemStandardColumnWidth + DefaultMargin;

            pt.Y += _listHeaderHeight + DefaultMargin;
            drawListSubHeaderText(dc, Properties.PrintPreview.Rura, pt);
            pt.X += _sectionElemStandardColumnWidth + DefaultMargin;
            drawListSubHeaderText(dc, Properties.PrintPreview.Złącze, pt);
            pt.X += _sectionElemStandardColumnWidth + DefaultMargin;


            return pt.Y + _listSubHeaderHeight + DefaultMargin;
        }

        /// <summary>
        /// Single header row with one label per column. The returned Y still adds a sub-header line
        /// so that rows begin at the same height as in the other lists.
        /// </summary>
        private double drawEquipmentItemsListHeader(DrawingContext dc, Point pt) {
            drawListHeaderText(dc, Properties.PrintPreview.Nb, pt);
            pt.X += _rowNumberColumnWidth + DefaultMargin;
            drawListHeaderText(dc, Properties.PrintPreview.Nazwa, pt);
            pt.X += _equipmentItemsNameColumnWidth + DefaultMargin;
            drawListHeaderText(dc, Properties.PrintPreview.Producent, pt);
            pt.X += _equipmentItemsStandardColumnWidth + DefaultMargin;
            drawListHeaderText(dc, Properties.PrintPreview.Specyfikacja, pt);
            pt.X += _equipmentItemsStandardColumnWidth + DefaultMargin;
            drawListHeaderText(dc, Properties.PrintPreview.CenaSzt, pt);
            pt.X += _equipmentItemsStandardColumnWidth + DefaultMargin;
            drawListHeaderText(dc, Properties.PrintPreview.Ilosc, pt);
            pt.X += _equipmentItemsStandardColumnWidth + DefaultMargin;
            drawListHeaderText(dc, Properties.PrintPreview.Suma, pt);
            pt.X += _equipmentItemsStandardColumnWidth + DefaultMargin;

            pt.Y += _listHeaderHeight + DefaultMargin;


            return pt.Y + _listSubHeaderHeight + DefaultMargin;
        }

        /// <summary>
        /// totalPageIdx is zero-based, so the footer shows it plus one, next to the total from
        /// countPages.
        /// </summary>
        private void drawPageFooter(DrawingContext dc, int totalPageIdx) {
            FormattedText ftNumber = new FormattedText(string.Format(Properties.PrintPreview.Strona, totalPageIdx + 1, _pageCount), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _normaltypeface, _footerFontSize, Brushes.Black);
            // Bottom-right placement: X from the measured sample width, Y above the bottom margin
            // and two gaps.
            Point pt = new Point(PageSize.Width - HeaderLeftRightMargin - _footerWidth, PageSize.Height - HeaderTopBottomMargin - _footerHeight - DefaultMargin - DefaultMargin);
            dc.DrawText(ftNumber, pt);
        }
        /// <summary>
        /// Draws one row at pt, moving X by each column's width plus a gap in the same order as
        /// drawSprinklerListHeader. The column widths also limit the text through drawListItemText.
        /// </summary>
        private void drawSprinklerListRow(DrawingContext dc, int rowNb, string sprinklerType, string sprinklerName, string sprinklerProducer, string headName, string headProducer, double headAngle, double sprinklerRange, Point pt) {


            drawListItemText(dc, string.Format("{0}.", rowNb), pt);
            pt.X += _rowNumberColumnWidth + DefaultMargin;

            drawListItemText(dc, sprinklerType, this._sprinklerTypeColumnWidth, pt);
            pt.X += _sprinklerTypeColumnWidth + DefaultMargin;

            //Zraszacz
            drawListItemText(dc, sprinklerName, _sprinklerStandardColumnWidth, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;
            drawListItemText(dc, sprinklerProducer, _sprinklerStandardColumnWidth, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;

            //Głowica
            drawListItemText(dc, headName, _sprinklerStandardColumnWidth, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;
            drawListItemText(dc, headProducer, _sprinklerStandardColumnWidth, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;
            // Angle is printed with no decimals and range with two, using the current culture's
            // number format.
            drawListItemText(dc, headAngle.ToString("N0"), _sprinklerStandardColumnWidth, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;
            drawListItemText(dc, sprinklerRange.ToString("N2"), _sprinklerStandardColumnWidth, pt);
            pt.X += _sprinklerStandardColumnWidth + DefaultMargin;
        }

        /// <summary>
        /// Same column walk as drawSectionsListHeader. Empty diameter or size cells are left blank.
        /// </summary>
        private void drawSectionListRow(DrawingContext dc, int rowNb, string elementType, string elementName, string elementProducer, int? tubeDiameter, string connectorSizeName, Point pt) {

            //Nb | Typ   | Nazwa | Producent | Rura | Złącze | 
            drawListItemText(dc, string.Format("{0}.", rowNb), pt);
            pt.X += _rowNumberColumnWidth + DefaultMargin;

            drawListItemText(dc, elementType, this._sectionElemTypeColumnWidth, pt);
            pt.X += _sectionElemTypeColumnWidth + DefaultMargin;
            //Element
            drawListItemText(dc, elementName, _sectionElemStandardColumnWidth, pt);
            pt.X += _sectionElemStandardColumnWidth + DefaultMargin;
            drawListItemText(dc, elementProducer, _sectionElemStandardColumnWidth, pt);
            pt.X += _sectionElemStandardColumnWidth + DefaultMargin;

            //Rura
            if (tubeDiameter != null)
                drawListItemText(dc, tubeDiameter.ToString(), _sectionElemStandardColumnWidth, pt);
            // X moves on even when the diameter is absent, so the connector size stays in its own
            // column.
            pt.X += _sectionElemStandardColumnWidth + DefaultMargin;
            //Złącze
            if (!string.IsNullOrEmpty(connectorSizeName))
                drawListItemText(dc, connectorSizeName, _sectionElemStandardColumnWidth, pt);

        }

        /// <summary>
        /// Columns in the header order. Price and total use two decimals, and the count is followed
        /// by its unit, for example "8 m" or the Szt label.
        /// </summary>
        private void drawEquipmentItemListRow(DrawingContext dc, int rowNb, string itemName, string itemProducer, string itemSpecs, double pricePerPiece, int count, string countDimension, double totalPrice, Point pt) {

            //Nb | Nazwa | Producent | Specyfikacja | Cena/szt | Ilość | Suma
            drawListItemText(dc, string.Format("{0}.", rowNb), pt);
            pt.X += _rowNumberColumnWidth + DefaultMargin;

            drawListItemText(dc, itemName, this._equipmentItemsNameColumnWidth, pt);
            pt.X += _equipmentItemsNameColumnWidth + DefaultMargin;

            drawListItemText(dc, itemProducer, _equipmentItemsStandardColumnWidth, pt);
            pt.X += _equipmentItemsStandardColumnWidth + DefaultMargin;

            //Specyfikacja
            drawListItemText(dc, itemSpecs, _equipmentItemsStandardColumnWidth, pt);
            pt.X += _equipmentItemsStandardColumnWidth + DefaultMargin;

            drawListItemText(dc, pricePerPiece.ToString("N2"), _equipmentItemsStandardColumnWidth, pt);
            pt.X += _equipmentItemsStandardColumnWidth + DefaultMargin;

            drawListItemText(dc, string.Format("{0} {1}", count, countDimension), _equipmentItemsStandardColumnWidth, pt);
            pt.X += _equipmentItemsStandardColumnWidth + DefaultMargin;

            drawListItemText(dc, totalPrice.ToString("N2"), _equipmentItemsStandardColumnWidth, pt);
            pt.X += _equipmentItemsStandardColumnWidth + DefaultMargin;
        }

        /// <summary>
        /// Label in the header font, then the amount after the widest-label column; rowNb is not
        /// drawn.
        /// </summary>
        private void drawCostItemListRow(DrawingContext dc, int rowNb, string costName, double costValue, Point pt) {
            //Koszt | Cena

            drawHeaderText(dc, costName, pt);
            pt.X += _costItemsStandardColumnWidth + DefaultMargin;

            drawHeaderText(dc, costValue.ToString("N2"), pt);
        }

        /// <summary>
        /// One page of the sprinkler list: title, rule, two-row header, then at most
        /// _sprinklerRowsPerPage rows taken from the page's slice of the list.
        /// </summary>
        private DocumentPage createSprinklerListPage(int sprinklerPageIdx, int totalPageIdx) {
            // horizontal rows
            DrawingVisual drawningVisual = new DrawingVisual();
            Point pt = new Point(HeaderLeftRightMargin, HeaderTopBottomMargin);
            using (DrawingContext drawningContext = drawningVisual.RenderOpen()) {

                // Title bottom plus half a gap gives the Y of the separator under the title.
                pt.Y = drawHeaderText(drawningContext, Properties.PrintPreview.ListaZraszaczy, pt) + DefaultMargin / 2;

                drawSeparator(drawningContext, pt.Y);

                // Moves on by the top margin less one gap before the table header, the same amount
                // as reserved in countPages.
                pt.Y += HeaderTopBottomMargin - DefaultMargin;

                pt.Y = drawSprinklerListHeader(drawningContext, pt);

                // Page slice: page 2 with 41 rows per page covers indices 82 to 122, cut short at
                // the list end.
                int startIdx = sprinklerPageIdx * _sprinklerRowsPerPage;
                int endIdx = startIdx + _sprinklerRowsPerPage;

                SprinklerTypeToStringConverter converter = new SprinklerTypeToStringConverter();

                // Row numbers are the list index plus one, so they match the sprinkler labels on
                // the plan page when numbers are drawn there.
                for (int i = startIdx; i < endIdx && i < _sprinklersItems.Count; i++) {
                    var row = _sprinklersItems[i];
                    drawSprinklerListRow(drawningContext, i + 1, row.SprinklerType, row.SprinklerName, row.SprinklerProducer, row.HeaderName, row.HeaderProducer, row.SprinklerAngle, row.SprinklerRange, pt);
                    pt.Y += _listItemHeight + DefaultMargin;
                }
                drawPageFooter(drawningContext, totalPageIdx);
            }
            return new DocumentPage(drawningVisual, PageSize, new Rect(PageSize), new Rect(PageSize));
        }

        private DocumentPage createSectionsElementsListPage(int pageIdx, int totalPageIdx) {
            // horizontal rows
            DrawingVisual drawningVisual = new DrawingVisual();
            Point pt = new Point(HeaderLeftRightMargin, HeaderTopBottomMargin);
            using (DrawingContext drawningContext = drawningVisual.RenderOpen()) {

                pt.Y = drawHeaderText(drawningContext, Properties.PrintPreview.ListaOsprzetuSekcji, pt) + DefaultMargin / 2;

                drawSeparator(drawningContext, pt.Y);

                pt.Y += HeaderTopBottomMargin - DefaultMargin;

                pt.Y = drawSectionsListHeader(drawningContext, pt);

                int startIdx = pageIdx * _sectionElemsRowsPerPage;
                int endIdx = startIdx + _sectionElemsRowsPerPage;

                SprinklerTypeToStringConverter converter = new SprinklerTypeToStringConverter();

                for (int i = startIdx; i < endIdx && i < _sectionsElementsItems.Count; i++) {
                    var row = _sectionsElementsItems[i];
                    // Segment and node rows show their own number. Valve rows (−1) show their
                    // position in the whole list instead.
                    drawSectionListRow(drawningContext, row.ElementNumber < 0 ? i + 1 : row.ElementNumber, row.ElementTypeName, row.ElementName, row.ElementProducer, row.TubeDiameter, row.ConnectorSizeName, pt);
                    pt.Y += _listItemHeight + DefaultMargin;
                }
                drawPageFooter(drawningContext, totalPageIdx);
            }
            return new DocumentPage(drawningVisual, PageSize, new Rect(PageSize), new Rect(PageSize));
        }

        private DocumentPage createEquipmentItemsListPage(int pageIdx, int totalPageIdx) {
            // horizontal rows
            DrawingVisual drawningVisual = new DrawingVisual();
            Point pt = new Point(HeaderLeftRightMargin, HeaderTopBottomMargin);
            using (DrawingContext drawningContext = drawningVisual.RenderOpen()) {

                pt.Y = drawHeaderText(drawningContext, Properties.PrintPreview.ZestawienieOsprzetu, pt) + DefaultMargin / 2;

                drawSeparator(drawningContext, pt.Y);

                pt.Y += HeaderTopBottomMargin - DefaultMargin;

                pt.Y = drawEquipmentItemsListHeader(drawningContext, pt);

                int startIdx = pageIdx * _equipmentItemsPerPage;
                int endIdx = startIdx + _equipmentItemsPerPage;

                SprinklerTypeToStringConverter converter = new SprinklerTypeToStringConverter();
                // i is declared outside the loop so that after it ends it shows whether the list
                // was used up.
                int i = 0;
                for (i = startIdx; i < endIdx && i < _equipmentItems.Count; i++) {
                    var row = _equipmentItems[i];
                    drawEquipmentItemListRow(drawningContext, i + 1, row.EquipmentName, row.EquipmentProducer, row.EquipmentSpecification, row.PricePerPiece, row.EquipmentCount, row.CountDimension, row.TotalCost, pt);
                    pt.Y += _listItemHeight + DefaultMargin;
                }

                // When the loop reached the end of the item list, the Suma line is drawn below the
                // last row, in the space reserved by the +1 in countEquipmentItems.
                if (i == _equipmentItems.Count) { //ostatni element
                    //a więc wyliczyłem już wszystkie elementy.
                    //mogę bez obaw dać sobie podsumowanie

                    //Nb | Nazwa | Producent | Specyfikacja | Cena/szt | Ilość | Suma
                    double xDel = (_rowNumberColumnWidth + DefaultMargin) + _equipmentItemsNameColumnWidth + DefaultMargin + (_equipmentItemsStandardColumnWidth + DefaultMargin) * 3;
                    // Skips the number, name, producer, specification and price columns, so Suma:
                    // lands in the quantity column and the amount in the total column.
                    pt.X += xDel;
                    drawListItemText(drawningContext, Properties.PrintPreview.Suma + ":", -1, pt, true);
                    pt.X += _equipmentItemsStandardColumnWidth + DefaultMargin;
                    double totalPrice = 0.0;
                    // Prefers the total already computed for the cost page so both pages show the
                    // same figure. Otherwise it is summed here.
                    if (_equipmentCostRowItem != null) {
                        totalPrice = _equipmentCostRowItem.CostValue;
                    } else {
                        totalPrice = _equipmentItems.Sum(el => el.TotalCost);
                    }

                    drawListItemText(drawningContext, totalPrice.ToString("N2"), -1, pt, true);
                }

                drawPageFooter(drawningContext, totalPageIdx);
            }
            return new DocumentPage(drawningVisual, PageSize, new Rect(PageSize), new Rect(PageSize));
        }

        /// <summary>
        /// Cost summary page: title, rule and one header-font line per cost row, spaced by header
        /// height plus a gap.
        /// </summary>
        private DocumentPage createTotalCostPage(int pageIdx, int totalPageIdx) {
            // horizontal rows
            DrawingVisual drawningVisual = new DrawingVisual();
            Point pt = new Point(HeaderLeftRightMargin, HeaderTopBottomMargin);
            using (DrawingContext drawningContext = drawningVisual.RenderOpen()) {
                pt.Y = drawHeaderText(drawningContext, Properties.PrintPreview.PodsumowanieWszystkichKosztow, pt) + DefaultMargin / 2;

                drawSeparator(drawningContext, pt.Y);

                pt.Y += HeaderTopBottomMargin - DefaultMargin;



                // Walks the whole cost list, which countTotalCosts fills with four rows.
                for (int i = 0; i < _costItems.Count; i++) {
                    var row = _costItems[i];
                    drawCostItemListRow(drawningContext, i + 1, row.CostName, row.CostValue, pt);
                    pt.Y += _headerHeight + DefaultMargin;
                }

                drawPageFooter(drawningContext, totalPageIdx);
            }
            return new DocumentPage(drawningVisual, PageSize, new Rect(PageSize), new Rect(PageSize));
        }

        /// <summary>
        /// Maps a global page number to a section and a local page index by subtracting each
        /// enabled section's page count in turn. The order here is the printed order, and every
        /// block must use the same flags and counts as countPages.
        /// </summary>
        public override DocumentPage GetPage(int pageNumber) {

            // Page 0 is always the scene plan.
            if (pageNumber == 0)
                return createScenePage(pageNumber);
            // Local index after the plan page. Example: 3 sprinkler pages, so global page 5
            // becomes 4, then 1 after the sprinkler block, which is page 1 of the section element
            // list if that list is printed.
            int transformedPageNb = pageNumber - 1;
            if (_sprinklerOptions.PrintSprinklersList) {
                if (transformedPageNb < _sprinklerListPages) {
                    return createSprinklerListPage(transformedPageNb, pageNumber);
                }
                transformedPageNb -= _sprinklerListPages;
            }

            if (_sectionsOptions.PrintSectionElementsList) {
                if (transformedPageNb < _sectionElemsListPages) {
                    return createSectionsElementsListPage(transformedPageNb, pageNumber);
                }
                transformedPageNb -= _sectionElemsListPages;
            }

            if (_drawEquipmentSummary) {
                if (transformedPageNb < _equipmentItemsListPages) {
                    return createEquipmentItemsListPage(transformedPageNb, pageNumber);
                }
                transformedPageNb -= _equipmentItemsListPages;
            }

            // The ditches plan is a single page, so it uses one slot.
            if (_drawDitchesPage) {
                if (transformedPageNb < 1) {
                    return createDitchesPage(pageNumber);
                }
                transformedPageNb--;
            }

            // One page per section, and the local index is the section index passed to the page
            // builders.
            if (_sectionsOptions.DrawSections && _sectionsOptions.DrawSectionPerPage) {
                if (transformedPageNb < this._sectionsCount) {
                    return createSectionPage(pageNumber, transformedPageNb);
                }
                transformedPageNb -= this._sectionsCount;
            }

            if (_costsOptions.PrintTotalCosts) {
                if (transformedPageNb < _costItemsListPages) {
                    return createTotalCostPage(transformedPageNb, pageNumber);
                }
                transformedPageNb -= _costItemsListPages;
            }

            // Numbers past the last counted page get no page.
            return null;
        }

        /// <summary>
        /// Reported valid at once because countPages has already fixed the total in the
        /// constructor.
        /// </summary>
        public override bool IsPageCountValid {
            get {
                return true;
            }
        }

        /// <summary>
        /// Same total that the footers print.
        /// </summary>
        public override int PageCount {
            get {
                return _pageCount;
            }
        }

        public override Size PageSize { get; set; }

        /// <summary>
        /// No source document is attached; the pages are drawn directly.
        /// </summary>
        public override IDocumentPaginatorSource Source {
            get {
                return null;
            }
        }
    }
}
