/*
 * Static event hub: other classes subscribe to these events and call the matching static method to
 * raise one, passing floats or a Vector3. Each raiser checks for null first, so raising an event
 * with no subscribers does nothing. ManagerBranches, for one, listens to onSlideDown to add a
 * queue piece.
 */
using UnityEngine;

public class ManagerEvents : MonoBehaviour
{
    public delegate void SlideDownHandler();
    public delegate void MushroomActivatedHandler(float MushroomX);
    public delegate void CheckShadowsHandler(float AttachX);
    public delegate void PlantShakingHandler(float PlantX, float PlantY);

    public delegate void TreeFinishedHandler();
    public delegate void LevelSelectFromDeadHandler();
    public delegate void GiggleSoundHandler();
    public delegate void ReturnParticlesHandler();
    public delegate void ShiftParticlesHandler(Vector3 DeltaPosition);

    /// <summary>
    /// These events live apart from any ManagerEvents instance, so subscribers must remove
    /// themselves, as ManagerBranches does in OnDisable.
    /// </summary>
    public static event SlideDownHandler onSlideDown;
    public static event MushroomActivatedHandler onMushroomActivated;
    public static event CheckShadowsHandler onCheckShadows;
    public static event PlantShakingHandler onPlantShaking;

    public static event TreeFinishedHandler onTreeFinished;
    public static event LevelSelectFromDeadHandler onLevelSelectFromDead;
    public static event GiggleSoundHandler onGiggleSound;
    public static event ShiftParticlesHandler onShiftParticles;
    public static event ReturnParticlesHandler onReturnParticles;

    /// <summary>
    /// Handlers run synchronously in subscription order before this returns.
    /// </summary>
    public static void SlideDown()
    {
        if (onSlideDown != null)
            onSlideDown();
    }

    public static void MushroomActivated(float MushroomX)
    {
        if (onMushroomActivated != null)
            onMushroomActivated(MushroomX);
    }

    public static void CheckShadows(float AttachX)
    {
        if (onCheckShadows != null)
            onCheckShadows(AttachX);
    }

    public static void PlantShaking(float PlantX, float PlantY)
    {
        if (onPlantShaking != null)
            onPlantShaking(PlantX, PlantY);
    }

    public static void TreeFinished()
    {
        if (onTreeFinished != null)
            onTreeFinished();
    }

    public static void LevelSelectFromDead()
    {
        if (onLevelSelectFromDead != null)
            onLevelSelectFromDead();
    }

    public static void GiggleSound()
    {
        if (onGiggleSound != null)
            onGiggleSound();
    }

    public static void ShiftParticles(Vector3 DeltaPosition)
    {
        if (onShiftParticles != null)
            onShiftParticles(DeltaPosition);
    }

    public static void ReturnParticles()
    {
        if (onReturnParticles != null)
            onReturnParticles();
    }
}
