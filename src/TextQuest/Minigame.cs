/*
 * Base class for in-game minigames hosted by MinigameView. A subclass implements Begin and Stop,
 * may override CheckInput to react to typed text, and calls Complete or Fail to raise OnComplete
 * or OnFailure. MinigameView calls Initialize before Begin.
 */
using FendaTo.Common;

namespace FendaTo.TextQuest
{
  public abstract class Minigame : UnityEngine.MonoBehaviour
  {
    public delegate void MinigameDelegate();
    
    public virtual event MinigameDelegate OnComplete = () => { };

    public virtual event MinigameDelegate OnFailure = () => { };

    protected MinigameView view;

    protected MinigameView View
    {
       // Unity's bool test on view is false when it is null or destroyed, so the view is then
       // looked up again through UI.Get and cached.
       get => view ? view : view = UI.Get<MinigameView>();
    }

    public abstract void Begin();
    public abstract void Stop();

    public virtual void Initialize(MinigameView view)
    {
      this.view = view;
    }

    public virtual void CheckInput(string input)
    {
      
    }
    
    public virtual void Complete()
    {
      OnComplete();
    }
    

    public virtual void Fail()
    {
      OnFailure();
    }
  }
}
