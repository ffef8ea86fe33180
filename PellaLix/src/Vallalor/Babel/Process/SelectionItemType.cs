/*
 * A three-way choice between fulls, empties or neither; Fulls is the first member, so the default
 * value is Fulls, not None.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Transaction;
using MvvmHelpers;

namespace Vallalor.Babel.Process
{
	public enum SelectionItemType
	{
		Fulls,
		Empties,
		None
	}

  
}
