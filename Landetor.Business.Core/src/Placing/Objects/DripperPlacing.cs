/*
 * Pairs a dripper with a path of points, held in a list that starts empty and whose reference only
 * this class can replace.
 */
using System.Collections.Generic;
using Landetor.Model.DTO.Core;
using Landetor.Common.Math;

namespace Landetor.Business.Core.Placing.Objects
{
    public class DripperPlacing
    {
        public Dripper Dripper { get; set; }

        public IList<Vector2> Path { get; private set; }

        public DripperPlacing()
        {
            Path = new List<Vector2>();
        }
    }
}
