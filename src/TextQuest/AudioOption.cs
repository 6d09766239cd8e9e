/*
 * A subclass of OptionsControl that adds no members of its own.
 */
namespace FendaTo.TextQuest
{
	using FendaTo.Common;
	using TMPro;

	public class AudioOption : OptionsControl
  {
  }
}
