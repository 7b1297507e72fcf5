/*
 * Sends the elevator to the other end when used, playing the lever sound and animation only if it
 * is resting at one end, and reports the first use to the tutorial.
 */
using UnityEngine;

public class Lever : MonoBehaviour
{
    public Animator leverAnimator;
    public Elevator elevator;

    /// <summary>
    /// The flag is shared by every lever, so the tutorial event fires once until RESETGAME clears
    /// it, even if the elevator was at neither end.
    /// </summary>
    private static bool leverUsedEventSent = false;


    public void RESETGAME()
    {
        leverUsedEventSent = false;
    }

    private void Awake()
    {
        elevator = FindObjectOfType<Elevator>();
    }

    public void Use()
    {
        if (elevator == null)
            return;

        if (elevator.GetStatus() == ElevatorStatus.ON_ISLAND)
        {
            StaticAudioPlayer.PlaySound(MiscSounds.ELEVATOR_LEVER, transform.position, 1f, 1f);
            elevator.StartTravel(false);
            leverAnimator.SetTrigger("Use");
        }
        else if (elevator.GetStatus() == ElevatorStatus.IN_JUNGLE)
        {
            StaticAudioPlayer.PlaySound(MiscSounds.ELEVATOR_LEVER, transform.position, 1f, 1f);
            elevator.StartTravel(true);
            leverAnimator.SetTrigger("Use");
        }

        if (!leverUsedEventSent)
        {
            leverUsedEventSent = true;
            FindObjectOfType<TutorialManager>().LeverUsedEvent();
        }
    }
}
