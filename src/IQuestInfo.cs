/*
 * Contract for quest data: marker, names, description, completion flags, condition and a progress
 * value.
 */
using System;

public interface IQuestInfo
{
  IMapMarker Marker { get;  }
	string Name { get; set; }
	string Description { get; }
  bool Done { get; }
	bool Condition { get; }
	string FullName { get; }
	float Progress { get; }
	bool Accomplished{get;set;}
}
