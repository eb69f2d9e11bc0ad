/*
 * Hosts a WPF drawing surface made of a fixed stack of drawing visuals (page, scene, grid, ruler
 * and mouse-position readout), plus a selection overlay and a tool visual that come and go at
 * runtime. The canvas and those visuals share one transform provider. Zoom fills in its scale.
 * refreshSceneSize fills in its translation, which centres the scene in the host ScrollViewer.
 * Bound ObservableCollections of scene objects are watched, and any change to one rebuilds all
 * visuals of that type inside the scene visual. Mouse and key input is turned into designer events
 * whose positions are mapped from canvas pixels to scene meters, optionally snapped to a
 * half-grid. The constructor must run outside design mode and the Loaded handler must run once
 * before size changes and keys reach the canvas.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using CommonServiceLocator;
using System.Globalization;
using Landetor.Common.Events;
using Landetor.Common.Designer.Tool;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer.Layer;
using Landetor.Common.Designer;
using Landetor.Module.DesignerModule.Views.Controls.Visuals;
using Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects;
using Landetor.Module.DesignerModule.Views.Controls.Visuals.Misc;
using Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects;
using Landetor.Module.DesignerModule.Properties;

namespace Landetor.Module.DesignerModule.Views.Controls
{
    /// <summary>
    /// Panel whose children are not UIElements but Visuals kept in _visuals. Each public dependency
    /// property forwards its value to one or more of those visuals or to the shared transform
    /// provider.
    /// </summary>
    public class DesignerCanvas : Panel
    {
        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(DesignerCanvas), new FrameworkPropertyMetadata(new Thickness(), paddingChanged));
        /// <summary>
        /// Zoom defaults to 0.0, and setSceneObjectsZoom ignores values at or below Double.Epsilon,
        /// so no scale or layout is applied until a positive zoom is bound.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(DesignerCanvas), new FrameworkPropertyMetadata(0.0, zoomChanged));
        public static readonly DependencyProperty ViewportHorizontalOffsetProperty = DependencyProperty.Register("ViewportHorizontalOffset", typeof(double), typeof(DesignerCanvas), new FrameworkPropertyMetadata(0.0, viewportHorizontalOffsetChanged));
        public static readonly DependencyProperty ViewportVerticalOffsetProperty = DependencyProperty.Register("ViewportVerticalOffset", typeof(double), typeof(DesignerCanvas), new FrameworkPropertyMetadata(0.0, viewportVerticalOffsetChanged));
        public static readonly DependencyProperty SelectedSceneObjectProperty = DependencyProperty.Register("SelectedSceneObject", typeof(ISceneObject), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, selectedSceneObjectChanged));
        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.Register("PageSize", typeof(PageSize), typeof(DesignerCanvas), new FrameworkPropertyMetadata(PageSize.A4, pageSizeChanged));
        public static readonly DependencyProperty PageOrientationProperty = DependencyProperty.Register("PageOrientation", typeof(PageOrientation), typeof(DesignerCanvas), new FrameworkPropertyMetadata(PageOrientation.Portrait, pageOrientationChanged));
        public static readonly DependencyProperty ScaleSizeProperty = DependencyProperty.Register("ScaleSize", typeof(double), typeof(DesignerCanvas), new FrameworkPropertyMetadata(0.0, scaleSizeChanged));
        public static readonly DependencyProperty GridSizeProperty = DependencyProperty.Register("GridSize", typeof(double), typeof(DesignerCanvas), new FrameworkPropertyMetadata(0.0, gridSizeChanged));
        public static readonly DependencyProperty ShowGridProperty = DependencyProperty.Register("ShowGrid", typeof(bool), typeof(DesignerCanvas), new FrameworkPropertyMetadata(false, showGridChanged));
        /// <summary>
        /// Has no change callback because createMouseEventArgs reads it on every mouse event.
        /// </summary>
        public static readonly DependencyProperty SnapToGridProperty = DependencyProperty.Register("SnapToGrid", typeof(bool), typeof(DesignerCanvas), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty PageBackgroundProperty = DependencyProperty.Register("PageBackground", typeof(Brush), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, pageBackgroundChanged));
        public static readonly DependencyProperty PageBackgroundImageProperty = DependencyProperty.Register("PageBackgroundImage", typeof(BitmapImage), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, pageBackgroundImageChanged));
        public static readonly DependencyProperty BackgroundImageRotationProperty = DependencyProperty.Register("BackgroundImageRotation", typeof(double), typeof(DesignerCanvas), new FrameworkPropertyMetadata(0.0, backgroundImageRotationChanged));
        public static readonly DependencyProperty BackgroundImageSizeModeProperty = DependencyProperty.Register("BackgroundImageSizeMode", typeof(BackgroundImageSizeMode), typeof(DesignerCanvas), new FrameworkPropertyMetadata(BackgroundImageSizeMode.Original, backgroundImageSizeModeChanged));
        public static readonly DependencyProperty BackgroundImageScaleProperty = DependencyProperty.Register("BackgroundImageScale", typeof(double), typeof(DesignerCanvas), new FrameworkPropertyMetadata(0.0, backgroundImageScaleChanged));
        public static readonly DependencyProperty ClipBackgroundImageToPageProperty = DependencyProperty.Register("ClipBackgroundImageToPage", typeof(bool), typeof(DesignerCanvas), new FrameworkPropertyMetadata(false, clipBackgroundImageToPageChanged));

        /// <summary>
        /// The scene-object collection properties below all route through collectionChanged, which
        /// subscribes to the bound collection so that later adds and removes also rebuild that
        /// type's visuals.
        /// </summary>
        public static readonly DependencyProperty ParcelsProperty = DependencyProperty.Register("Parcels", typeof(ObservableCollection<IParcel>), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, parcelsChanged));
        public static readonly DependencyProperty FlowerBedsProperty = DependencyProperty.Register("FlowerBeds", typeof(ObservableCollection<IFlowerBed>), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, flowerBedsChanged));
        public static readonly DependencyProperty ObstaclesProperty = DependencyProperty.Register("Obstacles", typeof(ObservableCollection<IObstacle>), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, obstaclesChanged));
        public static readonly DependencyProperty DrippingLinesProperty = DependencyProperty.Register("DrippingLines", typeof(ObservableCollection<IDrippingLine>), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, drippingLinesChanged));
        public static readonly DependencyProperty DitchesProperty = DependencyProperty.Register("Ditches", typeof(ObservableCollection<IDitch>), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, ditchesChanged));
        public static readonly DependencyProperty SectionsProperty = DependencyProperty.Register("Sections", typeof(ObservableCollection<ISection>), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, sectionsChanged));
        public static readonly DependencyProperty SprinklersProperty = DependencyProperty.Register("Sprinklers", typeof(ObservableCollection<ISprinkler>), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, sprinklersChanged));
        public static readonly DependencyProperty DesignerToolObjectProperty = DependencyProperty.Register("DesignerToolObject", typeof(IToolObject), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, designerToolObjectChanged));
        public static readonly DependencyProperty ValveBoxesProperty = DependencyProperty.Register("ValveBoxes", typeof(ObservableCollection<IValveBox>), typeof(DesignerCanvas), new FrameworkPropertyMetadata(null, valveBoxesChanged));

        /// <summary>
        /// Designer events carry positions already converted from canvas pixels to meters, along
        /// with the current selection.
        /// </summary>
        public event EventHandler<DesignerMouseEventArgs> DesignerMouseLeftButtonDown;
        public event EventHandler<DesignerMouseEventArgs> DesignerMouseLeftButtonUp;
        public event EventHandler<DesignerMouseEventArgs> DesignerMouseRightButtonDown;
        public event EventHandler<DesignerMouseEventArgs> DesignerMouseRightButtonUp;
        public event EventHandler<DesignerMouseEventArgs> DesignerMouseMove;
        public event EventHandler<DesignerKeyEventArgs> DesignerKeyUp;

        /// <summary>
        /// Added to the visual list only while something is selected; otherwise it is kept detached
        /// and reused.
        /// </summary>
        private SelectionVisual _selectionOverlay = null;
        private SceneVisual _scene = null;
        /// <summary>
        /// Created per tool by ToolObjectVisualService, and disposed when the tool changes.
        /// </summary>
        private IToolObjectVisual _toolObject = null;
        private GridVisual _gridVisual = null;
        private PageVisual _pageVisual = null;
        private RulerVisual _rulerVisual = null;
        private MousePositionVisual _mousePositionVisual = null;
        private ToolObjectVisualService _toolObjectVisualService = null;
        private ILayerManager _layerManager = null;
        /// <summary>
        /// Shared with the grid, ruler and selection visuals through their constructors. It holds
        /// the scene/visual scale and translation plus the pixel-to-meter scale that every
        /// coordinate conversion here relies on.
        /// </summary>
        private IDesignerTransformProvider _transformProvider = null;
        // we need to store visuals in an array as iteration through HitTest is very slow
        private List<Visual> _visuals = new List<Visual>();
        // handlers subscribed to each collection property, kept so they can be unsubscribed
        private Dictionary<DependencyProperty, NotifyCollectionChangedEventHandler> _collectionHandlers = new Dictionary<DependencyProperty, NotifyCollectionChangedEventHandler>();
        /// <summary>
        /// Guards the Loaded handler so that reloading the control does not subscribe to the
        /// parent's events a second time.
        /// </summary>
        private bool _oneTimeLoaded = false;

        public DesignerCanvas()
        {
            // In the XAML designer no services are resolved and every visual field stays null,
            // which is why several property callbacks also check design mode before touching them.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            this.MouseLeftButtonDown += new MouseButtonEventHandler(_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(_MouseLeftButtonUp);
            this.MouseRightButtonDown += new MouseButtonEventHandler(_MouseRightButtonDown);
            this.MouseRightButtonUp += new MouseButtonEventHandler(_MouseRightButtonUp);
            this.MouseMove += new MouseEventHandler(_MouseMove);
            this.Loaded += new RoutedEventHandler(DesignerCanvas_Loaded);

            // Culture changes arrive through the Prism event aggregator. The page visual is
            // refreshed so it redraws with the strings of the new culture.
            IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            eventAggregator.GetEvent<CultureChangedEvent>().Subscribe(
                (culture) =>
                {
                    VisualsStrings.Culture = culture;
                    _pageVisual.Refresh();
                });

            VisualsStrings.Culture = CultureInfo.CurrentCulture;

            // The layer manager, transform provider, tool visual service, scene visual and page
            // visual all come from the service locator. The grid, ruler, selection and mouse
            // readout are created here around the shared transform provider.
            _layerManager = ServiceLocator.Current.GetInstance<ILayerManager>();
            _transformProvider = ServiceLocator.Current.GetInstance<IDesignerTransformProvider>();
            _toolObjectVisualService = ServiceLocator.Current.GetInstance<ToolObjectVisualService>();
            
            _scene = ServiceLocator.Current.GetInstance<SceneVisual>();
            _selectionOverlay = new SelectionVisual(_transformProvider);
            _gridVisual = new GridVisual(_transformProvider);
            _pageVisual = ServiceLocator.Current.GetInstance<PageVisual>();
            _rulerVisual = new RulerVisual(_transformProvider);
            _mousePositionVisual = new MousePositionVisual();

            // We store drawing visuals index-based for higher performance reasons
            // so only visuals, which are nessecary for our painting in OnRender should be created at startup
            addVisual(_pageVisual);
            // Insertion order is drawing order: the page sits at the bottom, the scene above it,
            // then grid, ruler and mouse readout. Visuals added later (selection, tool) are drawn
            // above all of these.
            addVisual(_scene);
            addVisual(_gridVisual);
            addVisual(_rulerVisual);
            addVisual(_mousePositionVisual);

            _oneTimeLoaded = false;
        }

        /// <summary>
        /// The Loaded event may fire again after the control is re-attached; only the first call
        /// does any work.
        /// </summary>
        private void DesignerCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            if (_oneTimeLoaded)
                return;

            // This is the earliest point where we can register our size change events
            // and set the ScheneToVisual transforms
            ((FrameworkElement)Parent).SizeChanged += new SizeChangedEventHandler(parent_SizeChanged);
            ((FrameworkElement)Parent).KeyUp += new KeyEventHandler(_KeyUp);
            // Applies the current zoom now that Parent exists, so refreshSceneSize can find the
            // ScrollViewer and size the canvas.
            setSceneObjectsZoom(Zoom);

            _oneTimeLoaded = true;
        }

        /// <summary>
        /// Any resize of the host re-runs the zoom path, which recomputes the centering translation
        /// and canvas size for the new viewport.
        /// </summary>
        private void parent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            setSceneObjectsZoom(Zoom);
        }
        
        /// <summary>
        /// WPF enumerates the children added through AddVisualChild by index via these two
        /// overrides. The order of _visuals is therefore both hit-test order and drawing order.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return _visuals.Count;
            }
        }

        /// <summary>
        /// Every child goes through here so that _visuals and WPF's visual and logical trees stay
        /// in step. deleteVisual undoes all three steps.
        /// </summary>
        private void addVisual(Visual visual)
        {
            _visuals.Add(visual);
            this.AddVisualChild(visual);
            this.AddLogicalChild(visual);
        }

        private void deleteVisual(Visual visual)
        {
            _visuals.Remove(visual);
            this.RemoveVisualChild(visual);
            this.RemoveLogicalChild(visual);
        }

        /// <summary>
        /// Computes the canvas size and the translation that centres the scene's bounds in it,
        /// publishes the translation, then passes the new geometry to the grid, ruler and mouse
        /// readout.
        /// </summary>
        private void refreshSceneSize()
        {
            // Parent is used as a ScrollViewer, so this canvas must be hosted directly in a
            // ScrollViewer. Before it is attached, nothing is sized; Loaded refreshes it later.
            ScrollViewer sv = Parent as ScrollViewer;
            if (sv == null)
                return;

            // Starts as a zero-size rect at the origin rather than Rect.Empty, so the union always
            // also contains the point (0,0).
            Rect bound = new Rect();
            // Only visuals that implement ISceneBoundInfo add to the bounds. The scene and page
            // visuals are the ones expected to report extents.
            foreach (Visual v in _visuals)
            {
                ISceneBoundInfo boundInfo = v as ISceneBoundInfo;
                if(boundInfo != null)
                {
                    Rect r = boundInfo.SceneBoundRect;
                    bound.Union(r);
                }
            }

            // Each dimension is the larger of viewport and content, plus the leading padding.
            // Example: viewport 800x600, padding left 20 and top 10, bounds 1000x400 give width
            // max(820, 1020) = 1020 and height max(610, 410) = 610.
            double width = sv.ViewportWidth + Padding.Left;
            if (width < bound.Width + Padding.Left)
                width = bound.Width + Padding.Left;

            double height = sv.ViewportHeight + Padding.Top;
            if (height < bound.Height + Padding.Top)
                height = bound.Height + Padding.Top;

            double centerX = width / 2;
            double centerY = height / 2;
            double boundCenterX = (bound.Left + bound.Right) / 2;
            double boundCenterY = (bound.Top + bound.Bottom) / 2;
            // The offset moves the bounds' centre onto the canvas centre. Continuing the example
            // with bounds spanning x 0..1000 and y 0..400: centre (510, 305) minus (500, 200)
            // gives dx = 10 and dy = 105.
            double dx = centerX - boundCenterX;
            double dy = centerY - boundCenterY;

            // The forward and inverse translations are always replaced together so that
            // scene-to-visual and visual-to-scene stay exact inverses. Listeners are notified only
            // after both are set.
            _transformProvider.SceneToVisualTranslation = new TranslateTransform(dx, dy);
            _transformProvider.VisualToSceneTranslation = new TranslateTransform(-dx, -dy);
            _transformProvider.InvokeSceneTranslationChanged();

            Width = width;
            Height = height;

            // The grid and ruler receive both the whole canvas rect and the page rect, and the
            // ruler and readout also receive the current scroll offsets.
            Rect pageBound = _pageVisual.SceneBoundRect;
            Rect canvasBound = new Rect(0, 0, width, height);
            _gridVisual.SetGridBound(canvasBound, pageBound);
            _rulerVisual.SetGridBound(canvasBound, pageBound, sv.HorizontalOffset, sv.VerticalOffset);
            _mousePositionVisual.SetViewportInfo(sv.ViewportWidth, sv.ViewportHeight, sv.HorizontalOffset, sv.VerticalOffset);
        }

        /// <summary>
        /// A central step shared by zoom, padding, parent-resize, load and collection changes. It
        /// republishes the scale and then re-runs the layout in refreshSceneSize.
        /// </summary>
        private void setSceneObjectsZoom(double zoom)
        {
            // A zero or negative zoom (including the 0.0 default) leaves the transforms and size
            // untouched, which also avoids the 1/zoom division below.
            if (zoom <= Double.Epsilon || DesignerProperties.GetIsInDesignMode(this))
                return;

            _transformProvider.SceneToVisualScale = new ScaleTransform(zoom, zoom);
            // The inverse scale is built as the reciprocal so the two stay exact inverses.
            // Example: zoom 2 gives a visual-to-scene factor of 0.5.
            _transformProvider.VisualToSceneScale = new ScaleTransform(1.0 / zoom, 1.0 / zoom);
            _transformProvider.InvokeSceneScaleChanged();

            refreshSceneSize();
        }

        /// <summary>
        /// Inverts the scene-to-visual mapping by undoing translation first and then scale.
        /// Example: dx = 10, dy = 0, zoom 2 maps canvas point (30, 50) to (20, 50) and then to
        /// scene (10, 25).
        /// </summary>
        private Point getSceneRelativePoint(Point screenRelativePoint)
        {
            Point posRel = _transformProvider.VisualToSceneTranslation.Transform(screenRelativePoint);
            return _transformProvider.VisualToSceneScale.Transform(posRel);
        }

        /// <summary>
        /// Snaps a canvas point to half of the grid spacing as it appears on screen. Only the
        /// translation is removed, so the rounding happens in zoomed pixels measured from the scene
        /// origin, and the result is again a canvas point.
        /// </summary>
        private Point snapPointToHalfGrid(Point srcPoint)
        {
            // The step in screen pixels is half the grid size times the zoom. Example: GridSize 10
            // and Zoom 2 give a step of 10. The arithmetic needs GridSize and Zoom to be positive.
            double grid = GridSize * Zoom / 2;

            Point visualPoint = _transformProvider.VisualToSceneTranslation.Transform(srcPoint);

            // Rounds to the nearest multiple of the step. Continuing the example, a de-translated
            // point (23, 37) becomes indices (2, 4) and so (20, 40) before the translation is
            // re-applied.
            Point snappedPoint = new Point(
                                Math.Round(visualPoint.X / grid), 
                                Math.Round(visualPoint.Y / grid));

            Point destPoint = new Point(
                                snappedPoint.X * grid, 
                                snappedPoint.Y * grid);

            destPoint = _transformProvider.SceneToVisualTranslation.Transform(destPoint);

            return destPoint;
        }

        /// <summary>
        /// Shared handler for every scene-object collection property. It detaches from the previous
        /// collection, rebuilds visuals for the new one (which may be null), and then subscribes so
        /// that any later change rebuilds them again.
        /// </summary>
        static void collectionChanged<ElemType>(DependencyObject d, DependencyPropertyChangedEventArgs args, Action<DesignerCanvas, ObservableCollection<ElemType>> createVisualsAction)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null)
                return;

            ObservableCollection<ElemType> oldElems = args.OldValue as ObservableCollection<ElemType>;
            NotifyCollectionChangedEventHandler oldHandler;
            // The handler is looked up by the property being changed, because each collection
            // property keeps exactly one live subscription in _collectionHandlers.
            if (oldElems != null && canvas._collectionHandlers.TryGetValue(args.Property, out oldHandler))
            {
                oldElems.CollectionChanged -= oldHandler;
                canvas._collectionHandlers.Remove(args.Property);
            }

            ObservableCollection<ElemType> newElems = args.NewValue as ObservableCollection<ElemType>;

            // Runs even when the new value is null, so that the action can clear that type's
            // visuals. In that case no subscription follows.
            createVisualsAction(canvas, newElems);

            if (newElems != null)
            {
                // Every collection change, whatever its action, passes the whole collection back
                // to the rebuild action. Updates are therefore full rebuilds for that type, not
                // incremental ones.
                NotifyCollectionChangedEventHandler newHandler = new NotifyCollectionChangedEventHandler((src, collArgs) => createVisualsAction(canvas, src as ObservableCollection<ElemType>));
                canvas._collectionHandlers[args.Property] = newHandler;
                newElems.CollectionChanged += newHandler;
            }
        }

        /// <summary>
        /// Clears every scene visual that belongs to one scene-object interface type. Each rebuild
        /// action calls this before creating the replacements.
        /// </summary>
        private void removeSceneObjectVisuals(Type typeOfSceneObject)
        {
            _scene.RemoveSceneObjectVisuals(typeOfSceneObject);
        }

        /// <summary>
        /// After the scene creates the new visuals, the zoom path is re-run so that the shared
        /// transforms and the canvas size reflect the changed scene.
        /// </summary>
        private void createSceneObjectVisuals<VisualType, IType>(ObservableCollection<IType> elems, Func<IType, VisualType> createVisual)
            where VisualType : BaseVisual
        {
            _scene.CreateVisuals<VisualType, IType>(elems, createVisual);
            setSceneObjectsZoom(Zoom);
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        /// <summary>
        /// Padding only affects layout, so it is re-applied through the zoom path, which does
        /// nothing while Zoom is not positive.
        /// </summary>
        static void paddingChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null)
                return;

            canvas.setSceneObjectsZoom(canvas.Zoom);
        }

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        /// <summary>
        /// The new value is taken from the event args, not from the property.
        /// </summary>
        static void zoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null)
                return;

            canvas.setSceneObjectsZoom((double)args.NewValue);
        }

        public double ViewportHorizontalOffset
        {
            get { return (double)GetValue(ViewportHorizontalOffsetProperty); }
            set { SetValue(ViewportHorizontalOffsetProperty, value); }
        }

        /// <summary>
        /// Scroll offsets only move the ruler and mouse readout; the canvas size and transforms do
        /// not depend on them.
        /// </summary>
        static void viewportHorizontalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null)
                return;

            canvas._rulerVisual.HorizontalOffset = (double)args.NewValue;
            canvas._mousePositionVisual.HorizontalOffset = (double)args.NewValue;
        }

        public double ViewportVerticalOffset
        {
            get { return (double)GetValue(ViewportVerticalOffsetProperty); }
            set { SetValue(ViewportVerticalOffsetProperty, value); }
        }

        static void viewportVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null)
                return;

            canvas._rulerVisual.VerticalOffset = (double)args.NewValue;
            canvas._mousePositionVisual.VerticalOffset = (double)args.NewValue;
        }

        public ISceneObject SelectedSceneObject
        {
            get { return (ISceneObject)GetValue(SelectedSceneObjectProperty); }
            set { SetValue(SelectedSceneObjectProperty, value); }
        }

        /// <summary>
        /// The overlay is always detached first and, if there is a selection, re-added, so it ends
        /// up last in _visuals and is drawn above everything else.
        /// </summary>
        static void selectedSceneObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null)
                return;

            canvas.deleteVisual(canvas._selectionOverlay);

            if (args.NewValue != null)
            {
                // The overlay follows the scene visual that the scene finds for the selected
                // object.
                BaseVisual sceneVisual = canvas._scene.FindBySceneObject(args.NewValue as ISceneObject);
                canvas._selectionOverlay.SourceVisual = sceneVisual;
                canvas.addVisual(canvas._selectionOverlay);
            }
            else
            {
                canvas._selectionOverlay.SourceVisual = null;
            }
        }

        public PageSize PageSize
        {
            get { return (PageSize)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        /// <summary>
        /// Page size and orientation are resolved together through Utils.GetPageSizeForType. Each
        /// callback pairs its new value with the current value of the other property, then
        /// re-lays-out the canvas because the page bounds have changed.
        /// </summary>
        static void pageSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null || DesignerProperties.GetIsInDesignMode(canvas))
                return;

            PageSize ps = (PageSize)args.NewValue;
            canvas._pageVisual.PageSize = Utils.GetPageSizeForType(ps, canvas.PageOrientation);
            canvas.refreshSceneSize();
        }

        public PageOrientation PageOrientation
        {
            get { return (PageOrientation)GetValue(PageOrientationProperty); }
            set { SetValue(PageOrientationProperty, value); }
        }

        static void pageOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null || DesignerProperties.GetIsInDesignMode(canvas))
                return;

            PageOrientation po = (PageOrientation)args.NewValue;
            canvas._pageVisual.PageSize = Utils.GetPageSizeForType(canvas.PageSize, po);
            canvas.refreshSceneSize();
        }

        public double ScaleSize
        {
            get { return (double)GetValue(ScaleSizeProperty); }
            set { SetValue(ScaleSizeProperty, value); }
        }

        /// <summary>
        /// ScaleSize becomes the pixel-to-meter factor used by every position and grid size in the
        /// designer events. Listeners are notified before the canvas layout is refreshed.
        /// </summary>
        static void scaleSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null || DesignerProperties.GetIsInDesignMode(canvas))
                return;

            canvas._transformProvider.PixelToMeterScale = (double)args.NewValue;
            canvas._transformProvider.InvokePixelToMeterChanged();
            canvas.refreshSceneSize();
        }

        public double GridSize
        {
            get { return (double)GetValue(GridSizeProperty); }
            set { SetValue(GridSizeProperty, value); }
        }

        /// <summary>
        /// GridSize is in unzoomed pixels. It drives the grid and ruler drawing, the snapping in
        /// snapPointToHalfGrid, and, after conversion to meters, the GridSize reported in mouse
        /// events.
        /// </summary>
        static void gridSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null || DesignerProperties.GetIsInDesignMode(canvas))
                return;

            canvas._gridVisual.GridSize = (double)args.NewValue;
            canvas._rulerVisual.GridSize = (double)args.NewValue;
        }

        public bool ShowGrid
        {
            get { return (bool)GetValue(ShowGridProperty); }
            set { SetValue(ShowGridProperty, value); }
        }

        /// <summary>
        /// Only toggles the grid's visibility; snapping is controlled separately by SnapToGrid.
        /// </summary>
        static void showGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null || DesignerProperties.GetIsInDesignMode(canvas))
                return;

            if (canvas._gridVisual != null)
                canvas._gridVisual.IsVisible = (bool)args.NewValue;
        }

        public bool SnapToGrid
        {
            get { return (bool)GetValue(SnapToGridProperty); }
            set { SetValue(SnapToGridProperty, value); }
        }

        public Brush PageBackground
        {
            get { return (Brush)GetValue(PageBackgroundProperty); }
            set { SetValue(PageBackgroundProperty, value); }
        }

        /// <summary>
        /// These page-background callbacks pass their values straight to the page visual, which
        /// draws the background, image, rotation, size mode, scale and clipping.
        /// </summary>
        static void pageBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null || DesignerProperties.GetIsInDesignMode(canvas))
                return;

            canvas._pageVisual.Background = (Brush)args.NewValue;
        }

        public BitmapImage PageBackgroundImage
        {
            get { return (BitmapImage)GetValue(PageBackgroundImageProperty); }
            set { SetValue(PageBackgroundImageProperty, value); }
        }

        static void pageBackgroundImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null || DesignerProperties.GetIsInDesignMode(canvas))
                return;

            canvas._pageVisual.BackgroundImage = (BitmapImage)args.NewValue;
        }

        public double BackgroundImageRotation
        {
            get { return (double)GetValue(BackgroundImageRotationProperty); }
            set { SetValue(BackgroundImageRotationProperty, value); }
        }

        static void backgroundImageRotationChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null || DesignerProperties.GetIsInDesignMode(canvas))
                return;

            canvas._pageVisual.BackgroundImageRotation = (double)args.NewValue;
        }

        public BackgroundImageSizeMode BackgroundImageSizeMode
        {
            get { return (BackgroundImageSizeMode)GetValue(BackgroundImageSizeModeProperty); }
            set { SetValue(BackgroundImageSizeModeProperty, value); }
        }

        static void backgroundImageSizeModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null || DesignerProperties.GetIsInDesignMode(canvas))
                return;

            canvas._pageVisual.BackgroundImageSizeMode = (BackgroundImageSizeMode)args.NewValue;
        }

        public double BackgroundImageScale
        {
            get { return (double)GetValue(BackgroundImageScaleProperty); }
            set { SetValue(BackgroundImageScaleProperty, value); }
        }

        static void backgroundImageScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null || DesignerProperties.GetIsInDesignMode(canvas))
                return;

            canvas._pageVisual.BackgroundImageScale = (double)args.NewValue;
        }

        public bool ClipBackgroundImageToPage
        {
            get { return (bool)GetValue(ClipBackgroundImageToPageProperty); }
            set { SetValue(ClipBackgroundImageToPageProperty, value); }
        }

        static void clipBackgroundImageToPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null || DesignerProperties.GetIsInDesignMode(canvas))
                return;

            canvas._pageVisual.ClipBackgroundToPage = (bool)args.NewValue;
        }

        /// <summary>
        /// Builds one event payload from a canvas point. Position is snapped when SnapToGrid is on,
        /// UnsnappedPosition is the raw pointer position, and both are converted to scene
        /// coordinates and then to meters.
        /// </summary>
        private DesignerMouseEventArgs createMouseEventArgs(Point canvasPoint, MouseEventArgs e)
        {
            // Snap input point if option is activated
            Point snappedPoint = canvasPoint;

            if (SnapToGrid)
            {
                snappedPoint = snapPointToHalfGrid(canvasPoint);
            }

            // When snapping is off, snappedPoint equals canvasPoint, so Position and
            // UnsnappedPosition are identical.
            Point position = _transformProvider.PixelToMeter(getSceneRelativePoint(snappedPoint));
            Point unsnappedPosition = _transformProvider.PixelToMeter(getSceneRelativePoint(canvasPoint));
            DesignerMouseEventArgs args = new DesignerMouseEventArgs()
            {
                Position = position,
                UnsnappedPosition = unsnappedPosition,
                IsSnapToGrid = SnapToGrid,
                GridSize = _transformProvider.PixelToMeter(GridSize),
                SelectedSceneObject = SelectedSceneObject,
                LeftButtonPressed = (e.LeftButton == MouseButtonState.Pressed),
                RightButtonPressed = (e.RightButton == MouseButtonState.Pressed)
            };

            return args;
        }

        /// <summary>
        /// Carries only the key and the current selection; no pointer position is attached to key
        /// events.
        /// </summary>
        private DesignerKeyEventArgs createKeyEventArgs(KeyEventArgs args)
        {
            return new DesignerKeyEventArgs()
            {
                Key = args.Key,
                SelectedSceneObject = SelectedSceneObject
            };
        }

        /// <summary>
        /// Left-button release is also the selection gesture. It hit-tests the scene visual at the
        /// pointer, selects the first BaseVisual returned, and clears the selection when the click
        /// lands on nothing.
        /// </summary>
        void _MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point mousePos = e.GetPosition((UIElement)sender);
            BaseVisual selectedVisual = null;
            // Only the scene subtree is tested, so the page, grid, ruler, overlay and tool visuals
            // never become selected.
            VisualTreeHelper.HitTest(_scene, null,
                         new HitTestResultCallback((result) =>
                         {
                             BaseVisual visual = result.VisualHit as BaseVisual;
                             if (visual != null)
                             {
                                 selectedVisual = visual;
                                 return HitTestResultBehavior.Stop;
                             }
                             return HitTestResultBehavior.Continue;
                         }),
                         new PointHitTestParameters(mousePos));


            // The selection is updated before DesignerMouseLeftButtonUp is raised, so its handlers
            // already see the new SelectedSceneObject in the event args.
            if (selectedVisual != null)
            {
                SelectedSceneObject = selectedVisual.SceneObject;
            }
            else
            {
                SelectedSceneObject = null;
            }

            if (DesignerMouseLeftButtonUp != null)
                DesignerMouseLeftButtonUp(this, createMouseEventArgs(mousePos, e));
        }

        /// <summary>
        /// Unlike the button-up handler for the left button, these handlers do no work unless
        /// someone has subscribed to the matching designer event.
        /// </summary>
        void _MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DesignerMouseLeftButtonDown != null)
            {
                Point mousePos = e.GetPosition(this);
                DesignerMouseLeftButtonDown(this, createMouseEventArgs(mousePos, e));
            }
        }

        void _MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (DesignerMouseRightButtonUp != null)
            {
                Point mousePos = e.GetPosition(this);
                DesignerMouseRightButtonUp(this, createMouseEventArgs(mousePos, e));
            }
        }

        void _MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DesignerMouseRightButtonDown != null)
            {
                Point mousePos = e.GetPosition(this);
                DesignerMouseRightButtonDown(this, createMouseEventArgs(mousePos, e));
            }
        }

        /// <summary>
        /// The mouse-position readout is updated from the unsnapped meter position, and only while
        /// a DesignerMouseMove handler is attached, since the args are built inside that branch.
        /// </summary>
        void _MouseMove(object sender, MouseEventArgs e)
        {
            if (DesignerMouseMove != null)
            {
                Point mousePos = e.GetPosition(this);
                var args = createMouseEventArgs(mousePos, e);
                DesignerMouseMove(this, args);

                _mousePositionVisual.MousePosition = args.UnsnappedPosition;
            }
        }

        /// <summary>
        /// Subscribed on the parent in the Loaded handler, so key releases are reported from the
        /// parent element rather than from this panel.
        /// </summary>
        void _KeyUp(object sender, KeyEventArgs e)
        {
            if (DesignerKeyUp != null)
            {
                DesignerKeyUp(this, createKeyEventArgs(e));
            }
        }

        public ObservableCollection<IParcel> Parcels
        {
            get { return (ObservableCollection<IParcel>)GetValue(ParcelsProperty); }
            set { SetValue(ParcelsProperty, value); }
        }

        /// <summary>
        /// Each scene-object type follows the same pattern: drop all visuals of its interface type,
        /// then create one visual per element from the current collection.
        /// </summary>
        static void parcelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            collectionChanged<IParcel>(d, args,
                (canvas, parcels) =>
                {
                    canvas.removeSceneObjectVisuals(typeof(IParcel));
                    canvas.createSceneObjectVisuals<ParcelVisual, IParcel>(parcels, el => new ParcelVisual(el));
                });
        }

        public ObservableCollection<IFlowerBed> FlowerBeds
        {
            get { return (ObservableCollection<IFlowerBed>)GetValue(FlowerBedsProperty); }
            set { SetValue(FlowerBedsProperty, value); }
        }

        static void flowerBedsChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            collectionChanged<IFlowerBed>(d, args,
                (canvas, flowerBeds) =>
                {
                    canvas.removeSceneObjectVisuals(typeof(IFlowerBed));
                    canvas.createSceneObjectVisuals<FlowerBedVisual, IFlowerBed>(flowerBeds, el => new FlowerBedVisual(el));
                });
        }

        public ObservableCollection<IObstacle> Obstacles
        {
            get { return (ObservableCollection<IObstacle>)GetValue(ObstaclesProperty); }
            set { SetValue(ObstaclesProperty, value); }
        }

        static void obstaclesChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            collectionChanged<IObstacle>(d, args,
                (canvas, obstacles) =>
                {
                    canvas.removeSceneObjectVisuals(typeof(IObstacle));
                    canvas.createSceneObjectVisuals<ObstacleVisual, IObstacle>(obstacles, el => new ObstacleVisual(el));
                });
        }

        public ObservableCollection<IDrippingLine> DrippingLines
        {
            get { return (ObservableCollection<IDrippingLine>)GetValue(DrippingLinesProperty); }
            set { SetValue(DrippingLinesProperty, value); }
        }

        static void drippingLinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            collectionChanged<IDrippingLine>(d, args,
                (canvas, drippingLines) =>
                {
                    canvas.removeSceneObjectVisuals(typeof(IDrippingLine));
                    canvas.createSceneObjectVisuals<DrippingLineVisual, IDrippingLine>(drippingLines, el => new DrippingLineVisual(el));
                });
        }

        public ObservableCollection<IDitch> Ditches
        {
            get { return (ObservableCollection<IDitch>)GetValue(DitchesProperty); }
            set { SetValue(DitchesProperty, value); }
        }
        /// <summary>
        /// Same rebuild pattern as the other collection callbacks, keyed on IDitch.
        /// </summary>
        static void ditchesChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            collectionChanged<IDitch>(d, args,
                (canvas, ditch) =>
                {
                    canvas.removeSceneObjectVisuals(typeof(IDitch));
                    canvas.createSceneObjectVisuals<DitchVisual, IDitch>(ditch, el => new DitchVisual(el));
                });
        }

        public ObservableCollection<ISection> Sections
        {
            get { return (ObservableCollection<ISection>)GetValue(SectionsProperty); }
            set { SetValue(SectionsProperty, value); }
        }

        static void sectionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            collectionChanged<ISection>(d, args,
                (canvas, sections) =>
                {
                    canvas.removeSceneObjectVisuals(typeof(ISection));
                    canvas.createSceneObjectVisuals<SectionVisual, ISection>(sections, el => new SectionVisual(el));
                });
        }

        public ObservableCollection<ISprinkler> Sprinklers
        {
            get { return (ObservableCollection<ISprinkler>)GetValue(SprinklersProperty); }
            set { SetValue(SprinklersProperty, value); }
        }

        static void sprinklersChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            collectionChanged<ISprinkler>(d, args,
                (canvas, sprinklers) =>
                {
                    canvas.removeSceneObjectVisuals(typeof(ISprinkler));
                    canvas.createSceneObjectVisuals<SprinklerVisual, ISprinkler>(sprinklers, el => new SprinklerVisual(el));
                });
        }

        public IToolObject DesignerToolObject
        {
            get { return (IToolObject)GetValue(DesignerToolObjectProperty); }
            set { SetValue(DesignerToolObjectProperty, value); }
        }

        /// <summary>
        /// Swaps the visual for the active tool. The old visual is removed from the tree and
        /// disposed before a new one is created from the tool service.
        /// </summary>
        static void designerToolObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DesignerCanvas canvas = d as DesignerCanvas;

            if (canvas == null)
                return;

            // Cleanup depends on both an old property value and an existing visual, since the
            // service may have returned no visual for the previous tool.
            if (args.OldValue != null)
            {
                if (canvas._toolObject != null)
                {
                    canvas.deleteVisual((Visual)canvas._toolObject);
                    canvas._toolObject.Dispose();
                    canvas._toolObject = null;
                }
            }

            if (args.NewValue != null)
            {
                // CreateVisual may return null for a tool without a visual; in that case nothing
                // is added and _toolObject stays null.
                canvas._toolObject = canvas._toolObjectVisualService.CreateVisual(canvas._transformProvider, args.NewValue as IToolObject);
                if(canvas._toolObject != null)
                    canvas.addVisual((Visual)canvas._toolObject);
            }
        }

        public ObservableCollection<IValveBox> ValveBoxes
        {
            get { return (ObservableCollection<IValveBox>)GetValue(ValveBoxesProperty); }
            set { SetValue(ValveBoxesProperty, value); }
        }

        /// <summary>
        /// Valve boxes follow the same full-rebuild pattern as the other scene collections, keyed
        /// on IValveBox.
        /// </summary>
        static void valveBoxesChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            collectionChanged<IValveBox>(d, args,
                (canvas, valveBoxes) =>
                {
                    canvas.removeSceneObjectVisuals(typeof(IValveBox));
                    canvas.createSceneObjectVisuals<ValveBoxVisual, IValveBox>(valveBoxes, el => new ValveBoxVisual(el));
                });
        }
    }
}
