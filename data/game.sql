CREATE TABLE DB_Plane (
    PlaneId INTEGER PRIMARY KEY,
    PlaneName TEXT,
    GameAssetPath TEXT,
    Armor REAL,
    Speed REAL,
    MaxSpeed REAL,
    Damage REAL,
    Reload REAL,
    MaxHeight INTEGER,
    MaxSpeedTime REAL,
    MaxBullet INTEGER,
    RotationSpeed REAL,
    ShootSpeed REAL,
    ProtectionCcoverNum INTEGER,
    MissileMaxNum INTEGER,
    BallisticsId INTEGER,
    LaserId INTEGER,
    MissileId INTEGER
);
INSERT INTO DB_Plane VALUES (1, 'Plane01', 'Prefab/Plane/Plane01', 1000, 200, 300, 20, 1, 3000, 3, 40, 180, 60, 2, 4, 1, 8, 12);
INSERT INTO DB_Plane VALUES (2, 'Plane02', 'Prefab/Plane/Plane02', 800, 220, 330, 15, 1, 3000, 3, 30, 200, 60, 0, 0, 4, 0, 0);
INSERT INTO DB_Plane VALUES (21, 'Enemy21', 'Prefab/Plane/Enemy21', 100, 150, 250, 10, 1, 3000, 3, 30, 600, 30, 0, 0, 1, 0, 0);
INSERT INTO DB_Plane VALUES (22, 'Enemy22', 'Prefab/Plane/Enemy22', 120, 150, 250, 8, 1, 3000, 3, 30, 600, 30, 0, 0, 2, 0, 0);
INSERT INTO DB_Plane VALUES (27, 'Boss27', 'Prefab/Plane/Boss27', 800, 120, 200, 15, 1, 3000, 3, 30, 400, 30, 0, 4, 1, 0, 7);

CREATE TABLE DB_WeaponsType (
    Id INTEGER PRIMARY KEY,
    MuzzlePath TEXT,
    ProjectilePath TEXT,
    MoveSpeed REAL
);
INSERT INTO DB_WeaponsType VALUES (1, 'Prefab/Weapons/Muzzle01', 'Prefab/Weapons/Bullet01', 1500);
INSERT INTO DB_WeaponsType VALUES (2, 'Prefab/Weapons/Muzzle02', 'Prefab/Weapons/Bullet02', 1500);
INSERT INTO DB_WeaponsType VALUES (4, 'Prefab/Weapons/Muzzle04', 'Prefab/Weapons/Shotgun04', 0);
INSERT INTO DB_WeaponsType VALUES (7, 'Prefab/Weapons/Muzzle07', 'Prefab/Weapons/Rocket07', 600);
INSERT INTO DB_WeaponsType VALUES (8, '', 'Prefab/Weapons/Laser08', 0);
INSERT INTO DB_WeaponsType VALUES (12, 'Prefab/Weapons/Muzzle12', 'Prefab/Weapons/Missile12', 400);

CREATE TABLE DB_Audio (
    ID INTEGER PRIMARY KEY,
    Type INTEGER,
    AudioName TEXT,
    Path TEXT
);
INSERT INTO DB_Audio VALUES (1, 1, 'fly', 'Audio/fly');
INSERT INTO DB_Audio VALUES (2, 1, 'speedup', 'Audio/speedup');
INSERT INTO DB_Audio VALUES (3, 1, 'turn', 'Audio/turn');
INSERT INTO DB_Audio VALUES (4, 1, 'jb', 'Audio/jb');
INSERT INTO DB_Audio VALUES (5, 1, 'bighole', 'Audio/bighole');
INSERT INTO DB_Audio VALUES (6, 1, 'hole1', 'Audio/hole1');
INSERT INTO DB_Audio VALUES (7, 1, 'hole2', 'Audio/hole2');
INSERT INTO DB_Audio VALUES (8, 1, 'hole3', 'Audio/hole3');
INSERT INTO DB_Audio VALUES (9, 1, 'hole4', 'Audio/hole4');
INSERT INTO DB_Audio VALUES (10, 1, 'fadongji', 'Audio/fadongji');
INSERT INTO DB_Audio VALUES (11, 1, 'zhuihui', 'Audio/zhuihui');
INSERT INTO DB_Audio VALUES (12, 2, 'scene1', 'Audio/scene1');
INSERT INTO DB_Audio VALUES (13, 2, 'scene2', 'Audio/scene2');
INSERT INTO DB_Audio VALUES (14, 2, 'scene3', 'Audio/scene3');
INSERT INTO DB_Audio VALUES (15, 2, 'scene4', 'Audio/scene4');
INSERT INTO DB_Audio VALUES (16, 2, 'scene5', 'Audio/scene5');
INSERT INTO DB_Audio VALUES (17, 2, 'play', 'Audio/play');
INSERT INTO DB_Audio VALUES (18, 2, 'bg1', 'Audio/bg1');
INSERT INTO DB_Audio VALUES (19, 2, 'bg2', 'Audio/bg2');

CREATE TABLE DB_DayRefresh (
    Id INTEGER PRIMARY KEY,
    Day INTEGER,
    PlaneNum INTEGER,
    PaoSpeed REAL,
    PaoNum INTEGER,
    Reload REAL,
    RefreshTime REAL,
    RefreshNum INTEGER,
    RefreshCount INTEGER,
    RefreshRule TEXT,
    HealthAddition REAL,
    AttackAddition REAL,
    BulletNum INTEGER,
    BulletRate REAL,
    WeaponsCoolingTotalTime REAL,
    mAttactDuration REAL,
    mFreezeDirectionTotalTime REAL,
    mTrackLockDirectionInterval REAL,
    mTrackLockDirectionTotalTime REAL
);
INSERT INTO DB_DayRefresh VALUES (1, 1, 4, 10, 0, 1, 5, 2, 2, '21,22', 1, 1, 3, 0.1, 5, 2, 8, 10, 0.5);
INSERT INTO DB_DayRefresh VALUES (2, 2, 4, 10, 0, 1, 5, 2, 2, '21,27', 1.2, 1.2, 3, 0.1, 5, 2, 8, 10, 0.5);

CREATE TABLE DB_Level (
    Id INTEGER PRIMARY KEY,
    LevelId INTEGER,
    LevelIndex INTEGER,
    Finish INTEGER,
    BossFlag INTEGER,
    RewardMoney INTEGER,
    ReplayMoney INTEGER,
    ScenePath TEXT,
    Plane1 REAL,
    Plane2 REAL,
    Plane3 REAL,
    Plane4 REAL,
    Plane5 REAL,
    Plane6 REAL,
    Plane7 REAL,
    Plane8 REAL,
    Plane9 REAL,
    Plane10 REAL
);
INSERT INTO DB_Level VALUES (1, 1, 1, 0, 0, 500, 100, 'Scene/Level01', 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
INSERT INTO DB_Level VALUES (2, 2, 2, 0, 1, 800, 150, 'Scene/Level02', 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);

CREATE TABLE DB_PlaneItemLevel (
    PlaneId INTEGER,
    ItemLevel INTEGER,
    Armor REAL,
    ArmorPrice INTEGER,
    Speed REAL,
    SpeedPrice INTEGER,
    Damage REAL,
    DamagePrice INTEGER,
    Reload REAL,
    ReloadPrice INTEGER,
    OpenLevel INTEGER
);
INSERT INTO DB_PlaneItemLevel VALUES (1, 1, 1.0, 0, 1.0, 0, 1.0, 0, 1.0, 0, 1);
INSERT INTO DB_PlaneItemLevel VALUES (1, 2, 1.1, 500, 1.1, 500, 1.1, 500, 1.1, 500, 1);
INSERT INTO DB_PlaneItemLevel VALUES (1, 3, 1.2, 1000, 1.2, 1000, 1.2, 1000, 1.2, 1000, 2);
INSERT INTO DB_PlaneItemLevel VALUES (2, 1, 1.0, 0, 1.0, 0, 1.0, 0, 1.0, 0, 1);
INSERT INTO DB_PlaneItemLevel VALUES (2, 2, 1.1, 600, 1.1, 600, 1.1, 600, 1.1, 600, 1);
INSERT INTO DB_PlaneItemLevel VALUES (2, 3, 1.2, 1200, 1.2, 1200, 1.2, 1200, 1.2, 1200, 2);

CREATE TABLE DB_ShipItemLevel (
    ShipId INTEGER,
    ItemLevel INTEGER,
    Armor REAL,
    ArmorPrice INTEGER,
    Speed REAL,
    SpeedPrice INTEGER,
    Damage REAL,
    DamagePrice INTEGER,
    Reload REAL,
    ReloadPrice INTEGER
);
INSERT INTO DB_ShipItemLevel VALUES (1, 1, 1.0, 0, 1.0, 0, 1.0, 0, 1.0, 0);
INSERT INTO DB_ShipItemLevel VALUES (1, 2, 1.1, 500, 1.1, 500, 1.1, 500, 1.1, 500);
INSERT INTO DB_ShipItemLevel VALUES (1, 3, 1.2, 1000, 1.2, 1000, 1.2, 1000, 1.2, 1000);
INSERT INTO DB_ShipItemLevel VALUES (2, 1, 1.0, 0, 1.0, 0, 1.0, 0, 1.0, 0);
INSERT INTO DB_ShipItemLevel VALUES (2, 2, 1.1, 600, 1.1, 600, 1.1, 600, 1.1, 600);
INSERT INTO DB_ShipItemLevel VALUES (2, 3, 1.2, 1200, 1.2, 1200, 1.2, 1200, 1.2, 1200);
