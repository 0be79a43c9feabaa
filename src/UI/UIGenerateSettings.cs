/*
 * Holds six public flags for which layers a generation produces; all are true after construction
 * and after Clear.
 */
#region References
using System;
using UnityEngine;
#endregion

namespace WorldCreatorEngine.UI
{
    /// <summary>
    /// Serializable so Unity stores these public fields as part of UIGenerate's serialized settings
    /// field.
    /// </summary>
    [Serializable]
    public sealed class UIGenerateSettings
    {
        #region Fields
        /// <summary>
        /// Each flag sets its matching GeneratorType bit when UIGenerate builds the generation
        /// mask.
        /// </summary>
        public bool IsGenerateTerrain;
        /// <summary>
        /// UIGenerate sets this back to true when heatmap visualization is switched off.
        /// </summary>
        public bool IsGenerateTexturing;
        public bool IsGenerateTrees;
        public bool IsGenerateDetails;
        public bool IsGenerateDetailMeshes;
        public bool IsGenerateMeshes;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor class.
        /// </summary>
        public UIGenerateSettings()
        {
            IsGenerateTerrain = true;
            IsGenerateTexturing = true;
            IsGenerateTrees = true;
            IsGenerateDetails = true;
            IsGenerateDetailMeshes = true;
            IsGenerateMeshes = true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Restores the same defaults as the constructor, so all six flags become true.
        /// </summary>
        public void Clear()
        {
            IsGenerateTerrain = true;
            IsGenerateTexturing = true;
            IsGenerateTrees = true;
            IsGenerateDetails = true;
            IsGenerateDetailMeshes = true;
            IsGenerateMeshes = true;
        }
        #endregion
    }
}
