/// <summary>
/// The warning sign a level piece shows: none (Default), or a sign ahead of rock traps or of
/// jumping fish.
/// </summary>
public enum SignPieceType
{
	Default,
	RockTraps,
	Fish
}
