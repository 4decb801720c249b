/*
 * An entry of TrainingManager.trainingPowerConfigs, the tutorial's inspector list of pick-ups.
 * Nothing reads its members, so it holds none.
 */
using System;

[Serializable]
public class TrainingPowerConfig
{
}
