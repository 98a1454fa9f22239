namespace Engine
{
}

namespace Engine.Utility
{
}

namespace Engine.Singleton
{
}
