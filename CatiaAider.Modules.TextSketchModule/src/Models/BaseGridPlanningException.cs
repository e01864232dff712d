/*
 * Exception that carries a BaseGridErrorCode and an optional label; its message is built from both
 * by BuildMessage, and both stay readable through properties.
 */
using System;

namespace CatiaAider.Modules.TextSketchModule.Models;

public sealed partial class BaseGridPlanningException : Exception
{
	private readonly BaseGridErrorCode _code;
	private readonly string? _label;

	/// <summary>
	/// The inner exception goes to the base constructor, so the original failure stays reachable
	/// through InnerException.
	/// </summary>
	public BaseGridPlanningException(BaseGridErrorCode code, string? label = null, Exception? inner = null) :
		base(BuildMessage(code, label), inner)
	{
		_code = code;
		_label = label;
	}

	public BaseGridErrorCode Code => _code;
	public string? Label => _label;
}
