/*
 * Declares a class with no fields, methods or base type.
 */
using UnityEngine;

public class gameVerName
{
}
