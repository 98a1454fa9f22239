// An actor's foot effect is the ground material its footprints belong to; Actor compares it with
// GroundMaterial values, so the two are one type.
global using ActorFootEffectType = GroundMaterial;
