using UnityEngine;
using UnityEngine.EventSystems;

/// Interface that defines basic callbacks for gaze events.
public interface IGvrGazeResponder {
  /// This function is called when the object becomes the target of the trigger.
  void OnGazeEnter();

  /// This function is called when the object no longer becomes the target of the trigger.
  void OnGazeExit();

  /// This function is called when the user successfully triggers the object while gazing.
  void OnGazeTrigger();
}

/// Interface that defines callbacks for pointers.
/// Generic event handlers can implement this to get pointer hovering events from the
/// GvrPointerInputModule.
public interface IGvrPointer {
  /// Called by GvrPointerInputModule when this pointer becomes the active pointer. Pointers are
  /// disabled if another pointer is being used, e.g. gaze pointer is disabled when the controller
  /// pointer is activated.
  void OnInputModuleEnabled();

  /// Called by GvrPointerInputModule immediately before another pointer becomes active and this
  /// pointer is disabled from doing further raycasts. This is normally due to the user
  /// transitioning from one input method to another. For example, transitioning from gaze input to
  /// controller input.
  void OnInputModuleDisabled();

  /// Called by GvrPointerInputModule when a raycast hits a new object.
  void OnPointerEnter(GameObject targetObject, Vector3 intersectionPosition,
      Ray intersectionRay, bool isInteractive);

  /// Called by GvrPointerInputModule every update (i.e. every frame) when a target object is
  /// hovered.
  void OnPointerHover(GameObject targetObject, Vector3 intersectionPosition,
      Ray intersectionRay, bool isInteractive);

  /// Called by GvrPointerInputModule when the pointer no longer hits the object.
  void OnPointerExit(GameObject targetObject);

  /// Called by GvrPointerInputModule when the primary action is initiated for this pointer,
  /// e.g. a click, button push, gaze timer, etc.
  void OnPointerClickDown();

  /// Called by GvrPointerInputModule when the primary action is completed for this pointer,
  /// e.g. a click release, button release, gaze timer, etc.
  void OnPointerClickUp();

  /// Returns the max distance at which this pointer is allowed to raycast,
  /// based on user settings.
  float GetMaxPointerDistance();

  /// Returns the transform of the GameObject representing this pointer. GvrPointerInputModule's
  /// raycast queries and raycast origin use this transform.
  Transform GetPointerTransform();

  /// Gets the radius of the pointer, or 0 if this is a line.
  void GetPointerRadius(out float innerRadius, out float outerRadius);
}

/// Event handler for generic GvrPointer events.
public interface IGvrPointerHoverHandler : IEventSystemHandler {
  /// Event fired by GvrPointerInputModule when a pointer starting hovering over
  /// this object.
  void OnGvrPointerHover(PointerEventData eventData);
}
