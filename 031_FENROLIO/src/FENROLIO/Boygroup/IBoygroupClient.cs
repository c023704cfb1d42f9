/*
 * Receiver methods that the hub calls on connected clients for playback control, shutdown, model
 * updates and pad events.
 */
namespace FENROLIO.Boygroup;

public interface IBoygroupClient
{
    void OnStart();
    
    void OnStop();
    
    void OnPause();

    void OnStep();

    void OnShutdown();
    
    void OnDocumentsUpdated(ModelUpdate modelUpdate);

    void OnPadPressedOrBanged(PadEvent padEvent);
}
