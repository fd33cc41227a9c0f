using UnityEngine;

namespace Vuforia
{
    //
    // DEPRECATED - FOR BACKWARD COMPATIBILITY ONLY
    //
    // This behaviour ensures that old scripts based on CylinderTargetBehaviour
    // still works with this new version of the Vuforia Unity extension.
    // Actual implementation has been moved to the base class
    // CylinderTargetAbstractBehaviour
    //
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {

    }
}
