// Steps of the tutorial that TrainingManager records.
public enum TrainingStep
{
    INITIAL,
    MOVE
}
