using KitchenParadise.Presentation.LevelStartPresentation;

/// <summary>
/// The kitchen while a level is played.
/// </summary>
public class State_InGame : TelreTro.GameState
{
    public StageBegin stageBegin;
    public bool isCustomerWaitingPaused;

    public void PauseCustomerWaiting()
    {
        isCustomerWaitingPaused = true;
    }

    public void ResumeCustomerWaiting()
    {
        isCustomerWaitingPaused = false;
    }
}
