namespace _FENROLIO_Cameras_.FENROLIO.EditingFramework
{
    // The adaptive implementations of the camera control evaluators: they need none.

    partial class __FlatCameraControls_P_EVALUATOR__
    {
        struct __WITNESS__
        {
        }
    }

    partial class __OrbitCameraControls_P_EVALUATOR__
    {
        struct __WITNESS__
        {
        }
    }

    partial class __SoftimageCameraControls_P_EVALUATOR__
    {
        struct __WITNESS__
        {
        }
    }
}
