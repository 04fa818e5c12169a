/*
 * Enumerations for resource flow direction, progression status, error severity and gender, each
 * with Undefined as its first, zero value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	}

	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	}

	public enum GAErrorSeverity
	{
		Undefined,
		Debug,
		Info,
		Warning,
		Error,
		Critical
	}

	public enum GAGender
	{
		Undefined,
		male,
		female
	}
}
