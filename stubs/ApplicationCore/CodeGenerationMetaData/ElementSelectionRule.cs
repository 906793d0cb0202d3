// Stand-in of the designer's application core (not among the sources): a rule which selects the elements of one kind that
// a code generation run includes.
using System;
using BRINENOR.EldeRia.Pro.ApplicationCore.Interfaces;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// A rule which selects elements of one kind for a code generation run.
	/// </summary>
	public class ElementSelectionRule
	{
		#region Class Member Declarations
		private readonly Func<IOutputSettingValuesTarget, bool> _predicate;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="targetElementType">The kind of elements the rule is for.</param>
		/// <param name="predicate">Returns true for an element the rule selects.</param>
		public ElementSelectionRule(FrameworkSettingTargetElementType targetElementType, Func<IOutputSettingValuesTarget, bool> predicate)
		{
			this.TargetElementType = targetElementType;
			_predicate = predicate;
			this.IsEnabled = true;
		}


		/// <summary>
		/// Evaluates the rule for an element.
		/// </summary>
		/// <param name="holder">The target framework in scope.</param>
		/// <param name="element">The element.</param>
		/// <returns>true if the element is selected</returns>
		public bool Evaluate(ITargetFrameworkHolder holder, IOutputSettingValuesTarget element)
		{
			return (_predicate == null) || _predicate(element);
		}

		/// <summary>Gets / sets whether the rule is applied.</summary>
		public bool IsEnabled { get; set; }
		/// <summary>Gets the kind of elements the rule is for.</summary>
		public FrameworkSettingTargetElementType TargetElementType { get; }
	}
}
