/*
 * Holds the details printed with a scene: contractor name, a description and an assembly cost.
 * Each property is serialized through its data contract and raises a change notification on every
 * set, without comparing against the old value. Nothing is validated, so a negative cost or null
 * text is stored as given.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Microsoft.Practices.Prism.ViewModel;

namespace Landetor.Common.Designer.Scene
{
    /// <summary>
    /// Unlike the scene objects that set NonShared, this export sets no creation policy.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IScenePrintSetup))]
    [DataContract(Name = "ScenePrintSetup", Namespace = "Landetor.Common.Designer.Scene")]
    public class ScenePrintSetup : NotificationObject, IScenePrintSetup
    {
        #region Fields
        /// <summary>
        /// Until they are set, the strings are null and the cost is zero.
        /// </summary>
        private string _contractor;
        private string _description;
        private double _assemblyCost;
        #endregion //Fields 

        //------------------------------------------------------
        //
        //  Public Properties
        //
        //------------------------------------------------------
        #region Public Properties
        [DataMember]
        public string ContractorName
        {
            get
            {
                return _contractor;
            }
            set
            {
                _contractor = value;
                RaisePropertyChanged(() => ContractorName);
            }
        }
        /// <summary>
        /// DataMember is on the properties, so the serialized names are the property names, not the
        /// field names. Renaming a property changes what saved data must contain, and
        /// deserialization goes through the setters.
        /// </summary>
        [DataMember]
        public string PrintDescription
        {
            get
            {

                return _description;

            }
            set
            {
                _description = value;
                RaisePropertyChanged(() => PrintDescription);
            }
        }
        /// <summary>
        /// A double with no range check, so any value, including negative or NaN, is kept and
        /// serialized.
        /// </summary>
        [DataMember]
        public double AssemblyCost
        {
            get
            {
                return _assemblyCost;
            }
            set
            {
                _assemblyCost = value;
                RaisePropertyChanged(() => AssemblyCost);
            }
        }
        #endregion //Public Properties

        //------------------------------------------------------
        //
        //  Constructors
        //
        //------------------------------------------------------
        #region Constructors
        public ScenePrintSetup()
        {
            
        }
        #endregion //Constructors

    }
}
