/*
 * Lets an object draw itself inside a given bounding rectangle at a given font size.
 */
using UnityEngine;

public interface IDrawMe {
    void Display(Rect boundingBox, int fontSize);
}
