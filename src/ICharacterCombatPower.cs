/*
 * Exposes combat power as a ReactiveProperty<int> that observers can subscribe to.
 */
using UniRx;

public interface ICharacterCombatPower
{
    ReactiveProperty<int> CombatPower { get; }
}
