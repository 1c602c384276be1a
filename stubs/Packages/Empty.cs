// Stand-ins for two packages the scripts import but never call: the tweening package
// (DG.Tweening) and the terrain-to-mesh package (VacuumShaders.TerrainToMesh).
namespace DG.Tweening
{
    public class DOTween { }
}

namespace VacuumShaders.TerrainToMesh
{
    public class TerrainToMeshConverter { }
}
