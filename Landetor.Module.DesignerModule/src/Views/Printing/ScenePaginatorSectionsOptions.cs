/*
 * Plain mutable settings for drawing and listing sections when printing; every flag starts false
 * until set.
 */
namespace Landetor.Module.DesignerModule.Views.Printing
{
    public class ScenePaginatorSectionsOptions
    {
        public bool DrawSections { get; set; }
        public bool DrawSectionsDescriptions { get; set; }
        public bool PrintSectionElementsList { get; set; }
        public bool DrawSectionPerPage { get; set; }
    }
}
