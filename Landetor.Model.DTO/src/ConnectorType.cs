namespace Landetor.Model.DTO.Core
{
    /// <summary>
    /// Kind of fitting. Unknown (0) is "no type" and the "any type" filter; None, NONE and
    /// Undefined are the same value. The English names used by the section generator are the
    /// same values as the Polish names of the same pieces.
    /// </summary>
    public enum ConnectorType
    {
        Unknown = 0,
        Kolanko = 1,
        Obejma = 2,
        Kolanko_wcisk = 3,
        Kolanko_zraszacz = 4,
        Trojnik = 5,
        Trojnik_zraszacz = 6,
        Rura_lacznik = 7,
        Szybkozlacza_przelot = 8,
        Szybkozlacza_kolanko = 9,
        CloseCap = 10,

        None = Unknown,
        NONE = Unknown,
        Undefined = Unknown,
        /// <summary>Elbow joining two tubes.</summary>
        TwoOutputJoint = Kolanko,
        /// <summary>Tee joining three tubes.</summary>
        ThreeOutputJoint = Trojnik,
        /// <summary>Clamp saddle on a tube with a threaded outlet.</summary>
        Clasp = Obejma,
        /// <summary>Pipe from a clamp saddle to a sprinkler.</summary>
        SprinklerDroppingPipe = Rura_lacznik,
        /// <summary>Elbow joining a tube end to a sprinkler.</summary>
        SprinklerFastConnector = Kolanko_zraszacz,
        /// <summary>Tee with a tube in, a tube out and a sprinkler outlet.</summary>
        ThreeInputOutputSprinklerConnector = Trojnik_zraszacz
    }
}
