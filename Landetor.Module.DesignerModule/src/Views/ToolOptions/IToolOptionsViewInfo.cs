/*
 * Reports which tool options type an options view handles.
 */
using System;
namespace Landetor.Module.DesignerModule.Views.ToolOptions
{
    public interface IToolOptionsViewInfo
    {
        Type ToolOptionsType { get; }
    }
}
