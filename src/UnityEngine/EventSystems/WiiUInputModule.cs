/*
 * Replaces standalone input handling with gamepad buttons read from InputWrapper.Instance whenever
 * that wrapper exists. Only one press is acted on per frame, in a fixed priority: A sends submit,
 * B sends cancel, and the four directions send a move event. Every event goes to the event
 * system's own GameObject. When none of the six buttons is pressed, or there is no wrapper, the
 * StandaloneInputModule handling runs, so pointer and touch input still reach the UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    [AddComponentMenu("Event/Keyboard Input Module")]
    public class WiiUInputModule : StandaloneInputModule
    {
        /// <summary>
        /// Process
        /// </summary>
        public override void Process()
        {
            if (InputWrapper.Instance != null)
            {
                InputWrapper currentGamepad = InputWrapper.Instance;

                // The else-if chain means a frame with A and a direction both pressed sends only
                // submit. Directions are checked in the order up, down, left, right.
                if (currentGamepad.ButtonAPressed)
                {
                    ExecuteEvents.Execute(eventSystem.gameObject, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
                }
                else if (currentGamepad.ButtonBPressed)
                {
                    ExecuteEvents.Execute(eventSystem.gameObject, new BaseEventData(eventSystem), ExecuteEvents.cancelHandler);
                }

                else if (currentGamepad.UpPressed)
                {
                    // Both moveDir and moveVector are set, so a handler reading either one sees
                    // the same direction.
                    AxisEventData axisDataUp = new AxisEventData(eventSystem);
                    axisDataUp.moveDir = MoveDirection.Up;
                    axisDataUp.moveVector = Vector2.up;
                    ExecuteEvents.Execute(eventSystem.gameObject, axisDataUp, ExecuteEvents.moveHandler);
                }
                else if (currentGamepad.DownPressed)
                {
                    AxisEventData axisDataDown = new AxisEventData(eventSystem);
                    axisDataDown.moveDir = MoveDirection.Down;
                    axisDataDown.moveVector = Vector2.down;
                    ExecuteEvents.Execute(eventSystem.gameObject, axisDataDown, ExecuteEvents.moveHandler);
                }
                else if (currentGamepad.LeftPressed)
                {
                    AxisEventData axisDataLeft = new AxisEventData(eventSystem);
                    axisDataLeft.moveDir = MoveDirection.Left;
                    axisDataLeft.moveVector = Vector2.left;  
                    ExecuteEvents.Execute(eventSystem.gameObject, axisDataLeft, ExecuteEvents.moveHandler);

                }
                else if (currentGamepad.RightPressed)
                {
                    AxisEventData axisDataRight = new AxisEventData(eventSystem);
                    axisDataRight.moveDir = MoveDirection.Right;
                    axisDataRight.moveVector = Vector2.right;
                    ExecuteEvents.Execute(eventSystem.gameObject, axisDataRight, ExecuteEvents.moveHandler);
                }

                else
                {
                    // Falls back to the base module only in frames with none of the six buttons
                    // pressed, so frames with a button press skip its pointer processing.
                    base.Process();
                }
            }
            else
            {
                base.Process();
            }
        }
    }
}
