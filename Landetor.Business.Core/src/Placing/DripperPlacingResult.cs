/*
 * Holds the dripper placements of a placing run in a list that starts empty and cannot be replaced
 * from outside.
 */
using System.Collections.Generic;
using Landetor.Model.DTO.Core;
using Landetor.Business.Core.Placing.Objects;

namespace Landetor.Business.Core.Placing {
    public class DripperPlacingResult {
        public IList<DripperPlacing> Drippers { get; private set; }

        public DripperPlacingResult() {
            this.Drippers = new List<DripperPlacing>();
        }
    }
}
