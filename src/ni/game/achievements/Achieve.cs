/*
 * Holds one achievement loaded from config: an id, name and description keys, an icon, a
 * completion flag, and a Trigger built on the LogicManager passed in. unSerialize fills these in
 * and must run before startListen. The listen calls are passed straight to the trigger.
 */
using ni.game.based;
using ni.game.gameresources;
using ni.game.logic;
using ni.utils.calc;
using ni.serialization;

namespace ni.game.achievements
{
	public class Achieve : ISerializable
	{
		private	Trigger	myTrigger;
		private string	myId;
		private string	myNameKey;
		private string	myDescriptionKey;
		private string	myIcon;
		private bool	myIsCompleted;
		
		public	Achieve(LogicManager	logicManager)
		{
			myTrigger = new Trigger(logicManager);
		}
		
		public	void	setCompleted(bool	isCompleted)
		{
			myIsCompleted = isCompleted;
		}
		
		public	bool	getCompleted()
		{
			return myIsCompleted;
		}
		
		public	string	getId()
		{
			return myId;
		}
		
		public	string	getNameKey()
		{
			return myNameKey;
		}
		
		public	string	getDescriptionKey()
		{
			return myDescriptionKey;
		}
		
		public	string	getIcon()
		{
			return myIcon;
		}
		
		public	void	startListen()
		{
			myTrigger.startListen();
		}
		
		public	void	stopListen()
		{
			myTrigger.stopListen();
		}
		
		public void	serialize(JsonSerializer	serializer)
		{}
		
		public	void	unSerialize(JsonSerializer serializer)
		{
			myId = serializer.getString("id", string.Empty);
			myNameKey = serializer.getString("nameKey", string.Empty);
			myDescriptionKey = serializer.getString("descriptionKey", string.Empty);
			myIcon = serializer.getString("icon", string.Empty);
			// Missing keys fall back to empty strings. The trigger is set up from the nested
			// "trigger" object first and only then given the achievement id as its parameter, so
			// the id has already been read when it is passed.
			myTrigger.unSerialize(serializer.getObject("trigger"));
			myTrigger.setParameter(myId);
		}
	}
} // namespace ni.game.achievements
