/*
 * How an interaction is triggered: none, by touch, or by action.
 */
namespace ClassLibrary
{
    public enum InteractionType
    {
        NA,
        Touch,
        Action
    }
}
