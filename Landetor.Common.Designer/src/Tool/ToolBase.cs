using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Input;
using Landetor.Common.Designer.Input;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Events;
using Landetor.Common.Designer.Tool.Resources;
using Landetor.Common.Math;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace Landetor.Common.Designer.Tool
{
    [Export(typeof(ITool))]
    public abstract class ToolBase : NotificationObject, ITool
    {
        /// <summary>
        /// Runs once for the type, so every tool starts with resource strings in the culture
        /// current at first use; later changes arrive through the culture event.
        /// </summary>
        static ToolBase()
        {
            ToolsStrings.Culture = CultureInfo.CurrentCulture;
        }

        protected ToolBase()
        {
            // Resolving through the service locator means a tool can only be built once the
            // container is configured and the event aggregator is registered.
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            // Prism holds a weak reference by default, so the subscription does not by itself keep
            // the tool alive.
            eventAggregator.GetEvent<CultureChangedEvent>().Subscribe(changeToolUiToCulture);
        }

        #region ITool members

        /// <summary>
        /// Gets the name of the tool as a string.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the description of the tool as a string.
        /// </summary>
        public virtual string Description
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the URI of the icon for this tool.
        /// </summary>
        public abstract string IconUri { get; }

        /// <summary>
        /// Gets a value indicating whether the tool is currently available
        /// and can be selected in the UI.
        /// </summary>
        public virtual bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Gets/returns the key used for the shortcut.
        /// </summary>
        public abstract Key ShortcutKey { get; }

        /// <summary>
        /// Formats as "Name (O)" using the Key enum name; with Key.None only the name is shown.
        /// </summary>
        public virtual string NameWithShortcutKey
        {
            get
            {
                return (ShortcutKey == Key.None) ?
                    Name :
                    string.Format("{0} ({1})", Name, ShortcutKey);
            }
        }

        /// <summary>
        /// Formats as "Name: Description"; a null or empty description leaves just the name.
        /// </summary>
        public virtual string NameWithDescription
        {
            get
            {
                return string.IsNullOrEmpty(Description) ?
                    Name :
                    string.Format("{0}: {1}", Name, Description);
            }
        }

        /// <summary>
        /// Gets the options of the tool.
        /// </summary>
        /// <seealso cref="IToolOptions"/>
        public virtual IToolOptions ToolOptions
        {
            get { return null; }
        }

        public virtual void HandleMouseLeftButtonDown(IScene scene, IDesignerMouseEventArgs args)
        {
        }

        public virtual void HandleMouseLeftButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
        }

        public virtual void HandleMouseRightButtonDown(IScene scene, IDesignerMouseEventArgs args)
        {
        }

        public virtual void HandleMouseRightButtonUp(IScene scene, IDesignerMouseEventArgs args)
        {
        }

        public virtual void HandleMouseMove(IScene scene, IDesignerMouseEventArgs args)
        {
        }

        public virtual void HandleKeyUp(IScene scene, IDesignerKeyEventArgs args)
        {
        }

        public virtual void Activated(IScene scene)
        {
        }

        public virtual void Deactivated(IScene scene)
        {
        }

        #endregion

        /// <summary>
        /// Sets the shared resource culture, then raises change notifications so bound labels read
        /// the strings again.
        /// </summary>
        private void changeToolUiToCulture(CultureInfo culture)
        {
            ToolsStrings.Culture = culture;
            // Each tool instance raises its own notifications, although the culture it sets is
            // shared by all tools.
            this.RaisePropertyChanged(() => Name);
            this.RaisePropertyChanged(() => NameWithShortcutKey);
            this.RaisePropertyChanged(() => NameWithDescription);
        }
    }
}
