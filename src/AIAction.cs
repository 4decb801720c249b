/*
 * Contract for an AI action that is run through one parameterless call.
 */
using UnityEngine;

public interface AIAction
{
    void PerformAction();
}
