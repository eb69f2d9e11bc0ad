/*
 * Independent sprinkler printing flags, unlinked and unvalidated; each defaults to false until
 * set.
 */
namespace Landetor.Module.DesignerModule.Views.Printing
{
    public class ScenePaginatorSprinklersOptions
    {
        public bool FillSprinklers { get; set; }
        public bool DrawSprinklersText { get; set; }
        public bool PrintSprinklersList { get; set; }
    }
}
