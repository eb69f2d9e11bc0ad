namespace Landetor.Module.DesignerModule.ViewModels.Printing
{
}
