/*
 * Edits which tube each segment of the selected scene section uses. On navigation it loads the
 * tube list and copies the section's segments into editable rows. When a row's edit ends, the
 * chosen tube's id and diameter are written back to the matching segment and the section is
 * notified. The editable rows are copies, so changes reach the scene only through that end-edit
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using Landetor.Common.Designer.Scene;
using ISPrism.ViewModel.Common.Wrappers;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Landetor.Common.ViewModel;
using Landetor.Model.DTO.Core;
using Landetor.Business.Core.Repository;

namespace Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings
{
    [Export]
    public class SectionSegmentsSettingsVM : NotificationObject, INavigationAware
    {
        #region Properities

        /// <summary>
        /// An editable row that holds only the segment number and the chosen tube id, copied from
        /// an ISectionSegment.
        /// </summary>
        public class EditableSectionSegment : EditableObjectVM
        {
            public int Number { get; set; }
            public Guid TubeId { get; set; }
        }
        public class EditableSectionSegmentList : EditableObjectCollectionVM<SectionSegmentsSettingsVM.EditableSectionSegment>
        {
        }

        private ITubeRepository _tubeRepository;
        private IScene _scene;

        EditableSectionSegmentList _segments;
        public EditableSectionSegmentList Segments
        {
            get
            {
                return _segments;
            }
            // The handler is moved from the old list to the new one, so edits on a replaced list
            // no longer write to the scene. Setting null just detaches it.
            set
            {
                if(_segments != null)
                {
                    _segments.ItemEndEdit -= new EditableObjectCollectionVM<EditableSectionSegment>.ItemEndEditEventHandler(sectionSegmentEndEdit);
                }
                _segments = value;
                if (_segments != null)
                {
                    _segments.ItemEndEdit += new EditableObjectCollectionVM<EditableSectionSegment>.ItemEndEditEventHandler(sectionSegmentEndEdit);
                }
                RaisePropertyChanged(() => this.Segments);
            }
        }

        TubesVM _tubes;
        public TubesVM TubesList
        {
            get
            {
                return _tubes;
            }
            set
            {
                _tubes = value;
                RaisePropertyChanged(() => this.TubesList);
            }

        }

        #endregion

        [ImportingConstructor]
        public SectionSegmentsSettingsVM(IScene scene, ITubeRepository tubeRepo)
        {
            _tubeRepository = tubeRepo;
            _scene = scene;
        }

        /// <summary>
        /// Replaces TubesList with a fresh list built from the repository's tubes, so later lookups
        /// see the current tubes.
        /// </summary>
        private void getTubesList()
        {
            TubesList = TubesVM.GetList(_tubeRepository.SessionFactoryName, () =>
            {
                return _tubeRepository.GetAll();
            });
        }

        /// <summary>
        /// Looks up the selected section, the segment with the row's number, and the tube with the
        /// row's id. If any of them is missing, nothing changes. For example, a row with Number 2
        /// updates segment 2 only if the section still has that segment and the chosen tube is in
        /// TubesList.
        /// </summary>
        private void sectionSegmentEndEdit(EditableSectionSegment item)
        {
            ISection section = _scene.SelectedSceneObject as ISection;
            if (section == null) return;

            ISectionSegment segment = section.FindSegmentByNumber(item.Number);
            if (segment == null) return;

            // This reads _tubes, which OnNavigatedTo fills before any rows exist.
            TubeVM tube = _tubes.FirstOrDefault(el => el.Id == item.TubeId);
            if (tube == null) return;

            segment.TubeId = tube.Id;
            segment.TubeDiameter = (int)tube.Diameter;
            // Called after both fields are set, so the section's change notification sees the new
            // tube and diameter.
            section.SectionChanged();
        }

        #region INavigationAware
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// The tubes are loaded before the rows are built, so an end-edit lookup cannot run against
        /// an old list. The rows are rebuilt on every visit and cleared when the selection is not a
        /// section.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            getTubesList();

            ISection section = _scene.SelectedSceneObject as ISection;
            if(section != null)
            {
                IList<ISectionSegment> segments = section.GetAllSegments();
                EditableSectionSegmentList newsegments = new EditableSectionSegmentList();
                foreach(var segment in segments)
                {
                    newsegments.Add(new EditableSectionSegment() { 
                        Number = segment.SegmentNumber,
                        TubeId = segment.TubeId
                    });
                }
                // Assigning through the property attaches the end-edit handler to the new list.
                Segments = newsegments;
            }
            else
            {
                Segments = null;
            }
        }
        #endregion
    }
}
