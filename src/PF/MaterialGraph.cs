/*
 * Maps world points to ground materials. LoadSTO reads the polygons and one material per polygon,
 * and GetMaterialTag tests a point against them in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PF
{
	/// <summary>
	/// The ground material under a point: that of the first loaded polygon holding it, else
	/// GroundMaterial.Default.
	/// </summary>
	public class MaterialGraph : MonoBehaviour
	{
		private List<Polygon> _polygons = new List<Polygon>();
		private List<GroundMaterial> _materials = new List<GroundMaterial>();

		public void LoadSTO(MaterialData data)
		{
			_polygons = Polygon.ReadAll(data.verticesCount, data.vertices, data.name);
			// Enforces one material per polygon so that _materials[i] exists for each
			// _polygons[i].
			if (data.materials == null || data.materials.Length != _polygons.Count)
				throw new ArgumentException("One material per polygon expected in " + data.name);
			_materials.Clear();
			foreach (int material in data.materials)
				_materials.Add((GroundMaterial)material);
		}

		public bool HasMaterial(GroundMaterial material)
		{
			return _materials.Contains(material);
		}

		public GroundMaterial GetMaterialTag(Vector3 pos)
		{
			// Height is dropped and the point is tested in the x–z plane. Where polygons overlap,
			// the earlier one wins.
			Vector pt = new Vector(pos.x, pos.z);
			for (int i = 0; i < _polygons.Count; i++)
			{
				if (_polygons[i].IncludePoint(pt))
					return _materials[i];
			}
			return GroundMaterial.Default;
		}
	}
}
