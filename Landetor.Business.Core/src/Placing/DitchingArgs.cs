/*
 * Holds the inputs for a ditching step: sections, dripping lines and a maximum ditch distance that
 * the constructor sets to 0.1.
 */
using System.Collections.Generic;
using Landetor.Common.Math;

using Landetor.Common.Designer.Scene;


namespace Landetor.Business.Core.Placing
{
    public class DitchingArgs 
    {
        public IList<ISection> Sections { get; set; }
        public IList<IDrippingLine> DrippingsLines { get; set; }
        public double MaxDitchDistance { get; set; }

        public DitchingArgs()
        {
            MaxDitchDistance = 0.1;
        }
    }
}
