/*
 * Interface for battle states: per-frame update and draw, plus handlers for each battle menu
 * command.
 */
namespace MysticCrusade.Battle
{
    public interface IBattleState
    {
        void Update();
        void ChooseTurn();
        void Attack();
        void Back();
        void Spell();
        void Item();
        void Run();
        void Select();
        void Cast();
        void Use();
        void Draw();
    }
}
