namespace BRINENOR.EldeRia.Pro.ORMSupportClasses
{
	/// <summary>
	/// The multiplicity of a relation between two entities, seen from the start entity.
	/// </summary>
	public enum RelationType
	{
		/// <summary>1:1</summary>
		OneToOne=0,
		/// <summary>1:n</summary>
		OneToMany=1,
		/// <summary>m:1</summary>
		ManyToOne=2,
		/// <summary>m:n</summary>
		ManyToMany=3
	}
}
